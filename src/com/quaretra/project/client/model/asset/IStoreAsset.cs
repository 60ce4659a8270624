using System;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Common store base. Every derived store asset gets code, quantity, bonusQuantity and a
    /// nullable sell window read from sellStartAt and sellEndAt, which also satisfies ITiming.
    /// </summary>
    public abstract class IStoreAsset : IAsset, ITiming
    {
        /// <summary>
        /// 패키지 상품 정보 - 판매 수량
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int quantity;
        /// <summary>
        /// 패키지 상품 정보 - 보너스 판매 수량
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int bonusQuantity;

        /// <summary>
        /// 판매 시작 일시
        /// </summary>
        [JsonProperty(PropertyName = "sellStartAt")]
        public Int64? timeStartAt { get; set; }
        /// <summary>
        /// 판매 종료 일시
        /// </summary>
        [JsonProperty(PropertyName = "sellEndAt")]
        public Int64? timeEndAt { get; set; }
    }
}
