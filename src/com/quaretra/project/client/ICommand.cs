/*
 * Turns named server notifications into shared state on Client. The static constructor runs once,
 * before the first ICommand subclass instance or static member is used. It caches Client.instance
 * and registers a handler for each notification name. Each handler writes a static field on
 * Client: the access token, the new-message and comeback flags, the two diamond counts, or the
 * select-card code.
 */
using System;

namespace com.quaretra.project.client {
    public abstract class ICommand {
        /// <summary>
        /// Shared by every subclass; it holds whatever Client.instance was at the moment the static
        /// constructor ran.
        /// </summary>
        protected static Client client;

        static ICommand() {
            client = Client.instance;

            Client.registInvokeListener(
                "refreshAccessToken",
                (object[] paramz) => {
                    // This is a cast, not a conversion, so a first argument that is not a string
                    // throws InvalidCastException.
                    Client.accessToken = (string)(paramz[0]);
                }
            );
            Client.registInvokeListener(
                "sendCardPackInPostBox",
                (object[] paramz) => {
                    Client.isNewMessage = true; 
                }
            );
            Client.registInvokeListener(
                "exceedMaxCardInventory",
                (object[] paramz) => { 
                }
            );
            Client.registInvokeListener(
                "comebackAttendanceAvailable",
                (object[] paramz) => {
                    Client.isComebackAttendance = true;
                }
            );
            Client.registInvokeListener(
                "diamondStatus",
                (object[] paramz) => {
                    // The two counts come in separate slots. Convert.ToInt32 also accepts other
                    // boxed integer types, and a missing second slot throws.
                    Client.diamondPaid = Convert.ToInt32(paramz[0]);
                    Client.diamondFree = Convert.ToInt32(paramz[1]);
                }
            );
            Client.registInvokeListener(
                "selectCardAvailable",
                (object[] paramz) => {
                    // The payload is turned back into JSON text and parsed into a SelectCardItem;
                    // only its code is kept, converted to int.
                    String jText = paramz[0].ToString();
                    com.quaretra.project.client.model.account.SelectCardItem selectCardInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<com.quaretra.project.client.model.account.SelectCardItem>(jText);
                    Client.selectCardCode = Convert.ToInt32(selectCardInfo.code);
                }
            );
        }
    }
}
