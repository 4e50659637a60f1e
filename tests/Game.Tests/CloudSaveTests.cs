/*
 * Drives the game's phone login, cloud save, player-id backup, channel start-up sync, auto-save
 * and invite flows through the test host. It taps UI handlers by name, reads popup texts and log
 * lines, and checks both the local data manager and the "gameData" records queried from LeanCloud.
 * The helpers chain: RequestCode opens the login form, enters a phone and pulls the code from the
 * log, Login feeds that code back, and Confirm presses a popup and lets time pass so the cloud
 * work can finish. Tests that restart the game call StartHome or StartGame again, and the OBMELIO
 * ones set the channel user id after each start, before the start button or auto-save runs.
 */
using System;
using System.IO;
using System.Linq;
using LeanCloud;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Phone login, cloud save, Game Center backup, the OBMELIO start-up sync, auto-save and invites.</summary>
	public class CloudSaveTests : GameTest
	{
		/// <summary>
		/// Two phones let one test act as both the inviter and the friend; each also serves as the
		/// userName key for Record.
		/// </summary>
		private const string PhoneA = "13800000001";
		private const string PhoneB = "13900000002";

		/// <summary>
		/// The getter calls Find on every access instead of caching, so it picks up the manager of
		/// a restarted scene.
		/// </summary>
		private static RTSaveManager Save { get { return Find<RTSaveManager>(); } }

		/// <summary>Types the phone, asks for a code, reads it from the log as the SMS would bring it.</summary>
		private string RequestCode(string phone)
		{
			Run("tap RTSaveManager.loginBtnTapped");
			Save.phoneText.text = phone;
			Run("tap RTSaveManager.getCodeBtnTapped");
			// The last six characters of the newest matching log line are taken as the code. With
			// no such line, as for a rejected phone, LastOrDefault yields null and ?. returns
			// null. A stale line from an earlier request for the same phone would still match, so
			// the limit test counts log lines instead of checking for null.
			string line = Engine.Log.LastOrDefault(l => l.StartsWith("LeanCloud SMS code for " + phone + ": "));
			return line?.Substring(line.Length - 6);
		}

		private void Login(string phone)
		{
			// RequestCode must run first, because it opens the form and fills in the phone that
			// loginByPhone reads.
			Save.codeText.text = RequestCode(phone);
			Run("tap RTSaveManager.loginByPhone");
		}

		private void Logout()
		{
			Run("tap RTSaveManager.logoutBtnTapped");
			// An empty string is contained in every text, so this confirms the newest popup, which
			// is the logout question.
			Confirm("");
		}

		/// <summary>The texts of the popups on screen.</summary>
		private static string[] Popups()
		{
			return UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Select(p => p.messageText.text).ToArray();
		}

		/// <summary>Taps the confirm button of the popup showing this text.</summary>
		private void Confirm(string text)
		{
			// Last picks the newest matching popup when older ones with the same text are still on
			// screen, and it throws if none matches.
			SLPopoutController popup = UnityEngine.Object.FindObjectsOfType<SLPopoutController>().Last(p => p.messageText.text.Contains(text));
			Engine.Invoke(popup.ConfirmTapped);
			// The extra second lets the confirmed cloud work and any follow-up popup appear before
			// the caller asserts.
			Engine.RunSeconds(1f);
		}

		/// <summary>The player's record in the cloud's "gameData" class, or null.</summary>
		private static AVObject Record(string userName)
		{
			// Blocking on Result makes the query synchronous, and FirstOrDefault gives null when
			// nothing was uploaded under that name.
			return new AVQuery<AVObject>("gameData").WhereEqualTo("userName", userName).FindAsync().Result.FirstOrDefault();
		}

		[Fact]
		public void PhoneLoginRequestsACodeLogsInWithItAndLogsOut()
		{
			StartHome();
			Run("tap RTSaveManager.accountSettingBtnTapped");
			Assert.True(Save.loginBtn.gameObject.activeSelf);
			string code = RequestCode(PhoneA);
			Assert.NotNull(code);
			Assert.Equal(1, DM.playerData.getCodeTimes);
			Assert.False(Save.getCodeCD.cdBtn.enabled);
			// The pattern accepts any seconds, so the check does not depend on how many frames ran
			// after the tap.
			Assert.Matches(@"^00:19:\d\d$", Save.getCodeCD.cdTimeText.text);

			Save.codeText.text = code;
			Run("tap RTSaveManager.loginByPhone");
			Assert.Equal(PhoneA, DM.playerData.lastLoginPhoneNumber);
			Assert.Equal(PhoneA, Save.accountText.text);
			Assert.True(Save.accountBtn.gameObject.activeSelf);
			Assert.False(Save.loginBtn.gameObject.activeSelf);

			Logout();
			Assert.Equal(string.Empty, DM.playerData.lastLoginPhoneNumber);
			Assert.True(Save.loginBtn.gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void CloudSaveUploadsTheSaveAndADownloadRestoresIt()
		{
			StartHome();
			Login(PhoneA);
			DM.ChangeGem(300);
			Run("tap RTSaveManager.uploadBtnTapped");
			Confirm("UPLOAD_DATA_HINT");
			Assert.Contains("UPLOAD_DATA_SUCCESS_HINT", Popups());
			AVObject record = Record(PhoneA);
			Assert.Equal(300, record.Get<int>("gem"));
			// The record keeps the gem count as its own field beside the serialized save text.
			Assert.Contains("playerData", record.Get<string>("GDEData"));

			DM.ChangeGem(500);
			Run("tap RTSaveManager.downloladBtnTapped");
			Confirm("ac_data_updateTime");
			// The 500 set after the upload is replaced by the cloud's 300 before the success popup
			// is confirmed.
			Assert.Equal(300, DM.GetGem());
			Assert.Equal(1, Record(PhoneA).Get<int>("downloadTimes"));
			Confirm("DOWNLOAD_DATA_SUCCESS_HINT");
			// Confirming success asks the app to quit, and StartHome then shows that the restored
			// save, including the login phone, was kept.
			Assert.True(Engine.QuitRequested);

			StartHome();
			Assert.Equal(300, DM.GetGem());
			Assert.Equal(PhoneA, DM.playerData.lastLoginPhoneNumber);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void GameCenterBackupUploadsAndRestoresUnderThePlayerId()
		{
			StartHome();
			DM.ChangeGem(300);
			Run("tap RTLeanCloudManager.uploadBtnTapped");
			Confirm("UPLOAD_DATA_HINT");
			Assert.Contains("UPLOAD_DATA_SUCCESS_HINT", Popups());
			// With no phone login, the backup is stored under the host's player id.
			Assert.Equal(300, Record("local-user").Get<int>("gem"));

			DM.ChangeGem(500);
			Run("tap RTLeanCloudManager.downloladBtnTapped");
			Confirm("DOWNLOAD_DATA_HINT");
			Assert.Equal(300, DM.GetGem());
			Confirm("DOWNLOAD_DATA_SUCCESS_HINT");
			Assert.True(Engine.QuitRequested);

			StartHome();
			Assert.Equal(300, DM.GetGem());
			// The panel shows the record's update time as formatted by its ToString.
			Assert.Equal(Record("local-user").UpdatedAt.ToString(), Find<RTLeanCloudManager>().uploadDataTimeText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AutoSaveUploadsTheSaveEveryMinuteOnObmelio()
		{
			StartHome("OBMELIO");
			// What the channel login's callback (RTGooglePlayManager.ZYLoginSuccess) sets.
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			DM.ChangeGem(300);
			DM.ChangePlayerOnlineTime(600);
			Run("wait 55");
			// No record exists at 55 seconds but one exists after 65, so the first auto-upload
			// falls between them.
			Assert.Null(Record("zy-1"));
			Run("wait 10");
			AVObject record = Record("zy-1");
			Assert.Equal(300, record.Get<int>("gem"));
			Assert.Equal(600, record.Get<int>("onlineTime"));
			Assert.Contains("playerData", record.Get<string>("GDEData"));

			DM.ChangeGem(200);
			Run("wait 60");
			// The result 500 is 300 + 200, so the later upload sends the current save rather than
			// only the first one.
			Assert.Equal(500, Record("zy-1").Get<int>("gem"));
			Assert.True(Logged("Cathy自动上传数据成功"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ObmelioStartTakesANewerCloudSaveAndKeepsTheLocalOneOtherwise()
		{
			// Device A plays and its auto-save uploads.
			StartHome("OBMELIO");
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			DM.ChangeGem(300);
			DM.ChangePlayerOnlineTime(600);
			// Waiting 65 seconds passes the first auto-upload, and quit then writes the local
			// cloud store that is copied below.
			Run("wait 65");
			Run("quit");
			string cloud = File.ReadAllText(Path.Combine(DataDir, "leancloud.json"));

			// Device B: a save of its own, the same cloud.
			string deviceB = Path.Combine(DataDir, "deviceB");
			Directory.CreateDirectory(deviceB);
			File.WriteAllText(Path.Combine(deviceB, "leancloud.json"), cloud);
			// Device B shares the copied cloud file but gets its own data directory, so it starts
			// with its own local save.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", deviceB);
			StartGame("OBMELIO");
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal("Open", SceneManager.GetActiveScene().name);
			// The start stays in the Open scene while the sync runs, and five seconds lets it
			// finish and move home with the cloud's values.
			Run("wait 5");
			Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
			Assert.Equal(300, DM.GetGem());
			Assert.Equal(600, DM.GetPlayerOnlineTime());
			Assert.Equal("zy-1", DM.playerData.ZYAccount);

			// The cloud is not newer: the local save stays.
			DM.ChangeGem(100);
			Run("quit");
			StartGame("OBMELIO");
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
			// 400 is the cloud's 300 plus the 100 added locally, so the restart kept the local
			// save instead of going back to 300.
			Assert.Equal(400, DM.GetGem());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ObmelioStartWithoutACloudRecordEntersUnderTheKingdomName()
		{
			// A new player: the sync finds nothing and the kingdom-name panel's field enters the game.
			StartGame("OBMELIO");
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			Run("tap RTStartScene.startBtnTapped");
			Assert.True(Find<RTStartScene>().kingdomNamePanel.gameObject.activeSelf);
			// Submitting the typed name in the panel's field is enough to enter the home scene.
			Run("type RTStartScene.kingdomNamePanel Camelot");
			Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
			Assert.Equal("Camelot", DM.playerData.kingdomName);
			Assert.Equal("zy-1", DM.playerData.ZYAccount);

			// A named kingdom, not yet uploaded, enters under its name.
			Run("quit");
			StartGame("OBMELIO");
			// The name is set before the start tap, so the sync sees an already named kingdom.
			DM.playerData.kingdomName = "Avalon";
			PersistentSingleton<RTObmeLioPay>.Instance.p_userId = "zy-1";
			Run("tap RTStartScene.startBtnTapped");
			Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
			Assert.Equal("Avalon", DM.playerData.kingdomName);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void InvitesBindAnInviterCodeOnceAndPayTheTiers()
		{
			StartHome();
			// The inviter has uploaded a save before opening the invite panel: the record has no invite counts yet.
			Login(PhoneA);
			Run("tap RTSaveManager.uploadBtnTapped");
			Confirm("UPLOAD_DATA_HINT");
			Run("tap RTSaveManager.inviteBtnTapped");
			RTInvitePanel panel = Find<RTInvitePanel>();
			Assert.True(panel.gameObject.activeInHierarchy);
			string codeA = panel.myInviteCode;
			Assert.Equal(12, codeA.Length);
			// Codes made in the same instant differ.
			Assert.Equal(20, Enumerable.Range(0, 20).Select(i => Save.GetRandomInviteCode()).Distinct().Count());
			Assert.Equal(codeA, Record(PhoneA).Get<string>("inviteCode"));
			Assert.Equal("Invite_11" + codeA, panel.myCodeText.text);
			Assert.Equal(0, panel.inviteNum);
			Assert.False(panel.invites[0].isRewardCanGet);

			Run("tap RTInvitePanel.copyBtnTapped");
			Assert.Equal(codeA, GUIUtility.systemCopyBuffer);
			Run("tap RTInvitePanel.inviteNowBtnTapped");
			Assert.True(Logged("Android: ShareApp(Invite_6http://www.zalrelixgames.example/infiniteknights, Share, )"));
			Run("tap RTInvitePanel.closeBtnTapped");
			Logout();

			// The friend, past floor 150, enters the code and gets the gems.
			Login(PhoneB);
			DM.SetNewBestLevel(150);
			int gems = DM.GetGem();
			Run("tap RTSaveManager.inviteBtnTapped");
			Run("tap RTInvitePanel.inputBtnTapped");
			panel.code.text = codeA;
			Run("tap RTInvitePanel.inputCode");
			// The friend gets 500 gems, and the inviter's record counts one bound friend.
			Assert.Equal(gems + 500, DM.GetGem());
			Assert.Equal(codeA, Record(PhoneB).Get<string>("inviterCode"));
			Assert.Equal(1, Record(PhoneA).Get<int>("inviteCodeNum"));
			Run("tap SLPopoutController.ConfirmTapped");
			panel.code.text = "abcdefghjklm";
			Run("tap RTInvitePanel.inputCode");
			// In RefusalsAreReported an unknown code ends in OP_FAIL, but this player already has
			// an inviter, so the panel answers with a hint instead.
			Assert.Equal("Invite_4", panel.inputCodeHint.text);
			Run("tap RTInvitePanel.closeBtnTapped");
			Logout();

			// The inviter sees the invite and claims the first tier, once.
			Login(PhoneA);
			gems = DM.GetGem();
			Run("tap RTSaveManager.inviteBtnTapped");
			Assert.Equal(1, panel.inviteNum);
			Assert.True(panel.invites[0].isRewardCanGet);
			// One invite unlocks only the first tier.
			Assert.False(panel.invites[1].isRewardCanGet);
			Run("tap RTSingleInvite.getRewardBtnTapped");
			Assert.Equal(gems + 500, DM.GetGem());
			// The claim is counted on the record, so the tier can't be claimed again.
			Assert.Equal(1, Record(PhoneA).Get<int>("inviteCodeGetNum"));
			Assert.False(panel.invites[0].isRewardCanGet);
			Assert.Equal("已领取", panel.invites[0].getText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void CodesAndDownloadsAreLimitedPerDay()
		{
			StartHome();
			for (int i = 0; i < 5; i++) Assert.NotNull(RequestCode(PhoneA));
			int logged = Engine.Log.Count(l => l.StartsWith("LeanCloud SMS code for"));
			RequestCode(PhoneA);
			// The sixth request of the day logs no new code and shows the limit popup.
			Assert.Equal(logged, Engine.Log.Count(l => l.StartsWith("LeanCloud SMS code for")));
			Assert.Contains("验证码获取次数过多", Popups());
			DM.playerData.lastGetCodeTimes = "20200101";
			Assert.NotNull(RequestCode(PhoneA));
			// Moving the last request to an earlier day resets the count, so the next request
			// counts as the first.
			Assert.Equal(1, DM.playerData.getCodeTimes);

			Login(PhoneA);
			Run("tap RTSaveManager.uploadBtnTapped");
			Confirm("UPLOAD_DATA_HINT");
			for (int i = 0; i < 2; i++)
			{
				Run("tap RTSaveManager.downloladBtnTapped");
				Confirm("ac_data_updateTime");
			}
			Assert.Equal(2, Record(PhoneA).Get<int>("downloadTimes"));
			Run("tap RTSaveManager.downloladBtnTapped");
			Assert.Contains("一天只能同步两次数据", Popups());
			Run("tap RTSaveManager.downloladBtnTapped");
			// Each refused download shows the limit popup again without reaching the download
			// question, and the count stays at 2.
			Assert.Equal(2, Popups().Count(p => p == "一天只能同步两次数据"));
			Assert.DoesNotContain(Popups(), p => p.Contains("ac_data_updateTime"));
			Assert.Equal(2, Record(PhoneA).Get<int>("downloadTimes"));

			// The next day the count starts again.
			AVObject record = Record(PhoneA);
			record["lastDownloadTime"] = "2020-01-01";
			// Waiting on SaveAsync puts the backdated download time in the cloud before the next
			// tap reads it.
			record.SaveAsync().Wait();
			Run("tap RTSaveManager.downloladBtnTapped");
			Confirm("ac_data_updateTime");
			Assert.Equal(1, Record(PhoneA).Get<int>("downloadTimes"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void RefusalsAreReported()
		{
			StartHome();
			// Not logged in.
			Run("tap RTSaveManager.uploadBtnTapped");
			Confirm("UPLOAD_DATA_HINT");
			Run("tap RTSaveManager.downloladBtnTapped");
			Run("tap RTSaveManager.inviteBtnTapped");
			// Upload, download and invite each refuse with NOT_LOGIN; upload does so only after
			// its confirmation.
			Assert.Equal(3, Popups().Count(p => p == "NOT_LOGIN"));
			Assert.Null(Record(string.Empty));

			// A wrong phone, then a wrong code.
			Assert.Null(RequestCode("12345"));
			Assert.True(Save.phoneHintText.gameObject.activeSelf);
			string code = RequestCode(PhoneA);
			// The chosen code always differs from the real one.
			Save.codeText.text = code == "000000" ? "111111" : "000000";
			Run("tap RTSaveManager.loginByPhone");
			Assert.True(Save.codeHintText.gameObject.activeSelf);
			Assert.False(Save.isPlayerLogin());

			// Logged in, nothing in the cloud yet.
			Save.codeText.text = code;
			Run("tap RTSaveManager.loginByPhone");
			Run("tap RTSaveManager.downloladBtnTapped");
			Assert.Contains("ac_NoDataMsg", Popups());
			Run("tap RTLeanCloudManager.downloladBtnTapped");
			Confirm("DOWNLOAD_DATA_HINT");
			// With nothing uploaded under the player id in this run, the backup download ends in
			// OP_FAIL.
			Assert.Contains("OP_FAIL", Popups());

			// Inviter codes: before floor 150, the player's own, an unknown one.
			Run("tap RTSaveManager.inviteBtnTapped");
			RTInvitePanel panel = Find<RTInvitePanel>();
			panel.code.text = "abcdefghjklm";
			Engine.Invoke(panel.inputCode);
			// Below floor 150, any code is refused with a popup.
			Assert.Contains("PassLevelMsg", Popups());
			DM.SetNewBestLevel(150);
			panel.code.text = panel.myInviteCode;
			Run("tap RTInvitePanel.inputCode");
			Assert.Equal("Invite_3", panel.inputCodeHint.text);
			panel.code.text = "abcdefghjklm";
			Run("tap RTInvitePanel.inputCode");
			// The unknown code adds a second OP_FAIL popup, after the one from the backup
			// download.
			Assert.Equal(2, Popups().Count(p => p == "OP_FAIL"));
			Assert.Equal(string.Empty, Record(PhoneA).Get<string>("inviterCode"));
			Assert.Empty(Engine.Errors);
		}
	}
}
