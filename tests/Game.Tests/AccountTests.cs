/*
 * Drives the client's account commands against the shared test server and checks the static Client
 * session they leave behind. The first test chains three steps: it creates an authentication,
 * creates an account with its credentials, and logs in. The second test checks that a refused
 * login reaches a registered exception handler instead of the login callback. Both tests run in
 * the "engine" collection because they share the static Client and PlayerLoop.
 */
using Xunit;
using UnityEngine;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace Game.Tests
{
	/// <summary>
	/// The "engine" collection runs its classes one at a time, so no two tests touch the static
	/// client state at once.
	/// </summary>
	[Collection("engine")]
	public class AccountTests : IClassFixture<ServerFixture>
	{
		public AccountTests(ServerFixture fixture)
		{
			// xUnit builds a new instance for each test, so this reset and stop run before every
			// test.
			PlayerLoop.Reset();
			Client.instance.stopAll();
		}

		[Fact]
		public void CreateAuthenticationCreateAccountAndLoginGivePlayer()
		{
			Authentication auth = null;
			Account.createAuthentication((handle, a) => auth = a);
			// The assertion fails if RunUntil reports that the callback never delivered an
			// authentication.
			Assert.True(PlayerLoop.RunUntil(() => auth != null));

			bool created = false;
			// created only turns true when the server reports success, so a failed creation leaves
			// the wait below unmet.
			Account.createAccount(handle => created = handle.isSucceed, auth.provider, auth.userID, auth.localPassword, "Tester", (short)Language.koKR, Channel.ANDROID);
			Assert.True(PlayerLoop.RunUntil(() => created));

			Player player = null;
			long? authObjectID = null;
			Account.login((handle, p, id) => { player = p; authObjectID = id; }, auth.provider, auth.userID, auth.localPassword, Channel.ANDROID, true);
			Assert.True(PlayerLoop.RunUntil(() => player != null));

			Assert.Equal("Tester", player.nickname);
			Assert.NotNull(authObjectID);
			// The login stores the player's objectID as Client.userObjectID, so later commands act
			// for this player.
			Assert.Equal(player.objectID, Client.userObjectID);
			Assert.False(string.IsNullOrEmpty(Client.accessToken));
		}

		[Fact]
		public void RefusedLoginReachesTheExceptionHandlerNotTheCallback()
		{
			Client.NetworkHandler failed = null;
			bool called = false;
			System.Action<Client.NetworkHandler> handler = handle => failed = handle;
			// The same delegate instance is kept so the finally block can unregister exactly it,
			// and later tests see no stale handler.
			Client.registExceptionHandler(handler);
			try
			{
				Account.login((handle, p, id) => called = true, AuthProvider.LOCAL, "nobody@example.com", "wrong", Channel.ANDROID, true);
				Assert.True(PlayerLoop.RunUntil(() => failed != null));
			}
			finally
			{
				Client.unregistExceptionHandler(handler);
			}
			Assert.False(called);
			// The refusal is expected to carry a negative code.
			Assert.True(failed.code < 0);
			Assert.Equal(Client.NetworkHandler.STATUS.FailedAPI, failed.status);
		}
	}

	[CollectionDefinition("engine", DisableParallelization = true)]
	public class EngineCollection { }
}
