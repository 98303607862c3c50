/*
 * Signs the player in to PlayFab as soon as the game loads, through Steam when Steam is up and
 * otherwise through the device ID. It then reads back the account's experience and multiplayer
 * wins into static properties. Every PlayFab call is asynchronous. Successful login stores
 * playerId, fetches account info, and starts a coroutine that waits on both statistic requests.
 * That coroutine coordinates with the request callbacks through the shared static RequestStatus
 * fields, and callers can poll waitingForUpdate. Rank values are derived on each read from the
 * cached experience. Logging and the friends-list key only act in the editor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using System.Text;



namespace SolriVia
{
  /// <summary>
  /// Calls from static members go through the Singleton's instance, so one live PlayFabManager is
  /// assumed.
  /// </summary>
  public class PlayFabManager : Singleton<PlayFabManager>
  {
    /// <summary>
    /// Runs once on load with no scene setup, which is what starts the whole login and statistics
    /// chain.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
      // Both branches pass createAccount true, so a first-time user gets a new PlayFab account
      // instead of a login error.
      if (SteamManager.Initialized)
      {
        //Login to Playfab with Steam
        instance.LoginWithSteam(true);
      }
      else
      {
        //Login to Playfab with Device
        instance.LoginWithDevice(true);
      }
    }

    /// <summary>
    /// Returns the session ticket as a hex string, or null when Steam is not initialized.
    /// </summary>
    private static string GetSteamAuthTicket()
    {
      if (!SteamManager.Initialized)
      {
        return null;
      }

      // The 1024-byte buffer is the upper bound; size reports how many bytes of it the ticket
      // actually uses.
      var ticket = new byte[1024];
      uint size;
      Steamworks.SteamUser.GetAuthSessionTicket(ticket, 1024, out size);
      var strTicket = new StringBuilder();
      // Each byte becomes two uppercase hex digits, so bytes 0x0A, 0xFF, 0x01 give "0AFF01".
      for( int i = 0; i < size; ++i )
      {
        strTicket.Append(ticket[i].ToString("X2"));
      }
      return strTicket.ToString();
    }

    private const uint gameVersion = 0;
    private const string playFabTitleId = "YOUR_TITLE_ID";

    private void Awake()
    {
      // don't destroy PlayFabManager during scene changes
      DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The custom ID is Unity's deviceUniqueIdentifier, so the same machine maps back to the same
    /// account on later logins.
    /// </summary>
    void LoginWithDevice(bool createAccount)
    {
      Log(string.Format("Logging in with device ID, createAccount={0}", createAccount));
      // The request passes createAccount through, so false would fail for a device that has no
      // account yet.
      var request = new LoginWithCustomIDRequest
      {
        TitleId = playFabTitleId,
        CreateAccount = createAccount,
        CustomId = SystemInfo.deviceUniqueIdentifier
      };
      PlayFabClientAPI.LoginWithCustomID(request, LoginSuccessful,
        (PlayFabError error) =>
        {
          Log("Error logging in player with custom ID:");
          Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// The Steam ticket comes from GetSteamAuthTicket, which Init only reaches this way when
    /// SteamManager.Initialized is true.
    /// </summary>
    void LoginWithSteam(bool createAccount)
    {
      Log(string.Format("Logging in with Steam, createAccount={0}", createAccount));
      var request = new LoginWithSteamRequest
      {
        TitleId = playFabTitleId,
        CreateAccount = createAccount,
        SteamTicket = GetSteamAuthTicket()
      };
      PlayFabClientAPI.LoginWithSteam(request, LoginSuccessful,
        (PlayFabError error) =>
        {
          Log("Error logging in player with Steam:");
          Log(error.ErrorMessage);
        });
    }


    /// <summary>
    /// Shared success callback for both login paths.
    /// </summary>
    private void LoginSuccessful(LoginResult result)
    {
      Log("Logged into " + ( result.NewlyCreated ? "new account" : "existing account" ));
      // playerId must be set before GetAccountInfo, which builds its request from it.
      playerId = result.PlayFabId;
      GetAccountInfo();
      // startup true makes the refresh copy accountExp into previousAccountExp when it finishes,
      // so hasRankedUp starts out false.
      StartCoroutine(InternalRefreshPlayFabStatistics(true));
    }

    /// <summary>
    /// Needs an active login; forceLink is passed through to PlayFab unchanged.
    /// </summary>
    void LinkDeviceID(bool forceLink)
    {
      if (!connected)
      {
        Log("LinkDeviceID called but PlayFab is not connected, aborting");
        return;
      }
      var request = new LinkCustomIDRequest
      {
        CustomId = SystemInfo.deviceUniqueIdentifier,
        ForceLink = forceLink
      };
      PlayFabClientAPI.LinkCustomID(request,
        (LinkCustomIDResult result) =>
        {
          Log("Device ID linked");
        },
        (PlayFabError error) =>
        {
          Log("Error linking device ID:");
          Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Returns early with false when not logged in.
    /// </summary>
    bool LinkSteamAccount(bool forceLink)
    {
      if (!connected)
      {
        Log("LinkSteamAccount called but PlayFab is not connected, aborting");
        return false;
      }
      var request = new LinkSteamAccountRequest
      {
        SteamTicket = GetSteamAuthTicket(),
        ForceLink = forceLink
      };
      bool success = false;
      PlayFabClientAPI.LinkSteamAccount(request,
        (LinkSteamAccountResult result) =>
        {
          Log("Steam account linked");
          success = true;
        },
        (PlayFabError error) =>
        {
          Log("Error linking Steam account:");
          Log(error.ErrorMessage);
        });
      return success;
    }

    #region PlayerAccounts
    #region Equations

    // Rank = (1 + SQRT(1 + 8 * currentExp / firstLevel)) / 2
    #endregion Equations

    public static void SetDisplayName(string newName)
    {
      // Static, so it can be called without a reference; the callbacks log through instance.
      var request = new UpdateUserTitleDisplayNameRequest
      {
        DisplayName = newName,
      };

      PlayFabClientAPI.UpdateUserTitleDisplayName(request,
        (UpdateUserTitleDisplayNameResult result) => {
          instance.Log("DisplayName set as: " + result.DisplayName);
          // playerName takes the requested name only after the server confirms the change.
          playerName = newName;
        },
        (PlayFabError error) => {
          instance.Log("Error changing name:");
          instance.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Unlike LinkSteamAccount, this takes the ticket from the caller and does not check the
    /// connection first.
    /// </summary>
    public void LinkSteamAccountToPlayfabAccount(string steamTicket, bool forceLink)
    {
      LinkSteamAccountRequest linkSteamRequest = new LinkSteamAccountRequest();
      linkSteamRequest.SteamTicket = steamTicket;
      linkSteamRequest.ForceLink = forceLink;
      PlayFabClientAPI.LinkSteamAccount(linkSteamRequest,
        (LinkSteamAccountResult result) =>
          {
            Log("Steam link message recieved by server, returned: " + result.CustomData);
          },
        (PlayFabError error) =>
          {
            Log("Error with steam account link request:");
            Log(error.ErrorMessage);
          });
    }

    public void SendTitleData(Dictionary<string, string> addThisData, List<string> removeThisData)
    {
      var request = new UpdateUserDataRequest();
      request.Data = addThisData;
      request.KeysToRemove = removeThisData;
      // Public permission makes these user data keys readable by other players, not just this one.
      request.Permission = UserDataPermission.Public;
      PlayFabClientAPI.UpdateUserData(request,
        (UpdateUserDataResult result) =>
          {
            Log("Title data recieved by server");
          },
        (PlayFabError error) =>
          {
            Log("Error sending title data:");
            Log(error.ErrorMessage) ;
          });
    }

    /// <summary>
    /// Use this function to increment a players value of a particular statistic
    ///  stat updates set in the dashboard will override a value calculated by 
    ///  this function
    /// </summary>
    /// <param name="updateList"></param>
    public void UpdatePlayerStatistic(List<StatisticUpdate> updateList)
    {
      // Without a login the update is dropped silently, with no log and no callback.
      if (!connected)
      {
        return;
      }

      var request = new UpdatePlayerStatisticsRequest { Statistics = updateList };
      PlayFabClientAPI.UpdatePlayerStatistics(request,
        (UpdatePlayerStatisticsResult result) =>
          {
            Log("Successfully received statistic update");
          },
        (PlayFabError error) =>
          {
            Log("Error setting statistic update:");
            Log(error.ErrorMessage);
          });
    }

    /// <summary>
    /// Wraps a single update in a list for the batch overload.
    /// </summary>
    public void UpdatePlayerStatistic(StatisticUpdate updateStat)
    {
      List<StatisticUpdate> stats = new List<StatisticUpdate>() { updateStat };
      UpdatePlayerStatistic(stats);
    }

    /// <summary>
    /// Innermost convenience overload: name and value become a StatisticUpdate stamped with
    /// gameVersion, then go through the single and list overloads to one request.
    /// </summary>
    public void UpdatePlayerStatistic(string statName, int value)
    {
      // Version is always gameVersion, 0 here.
      StatisticUpdate update = new StatisticUpdate { StatisticName = statName, Version = gameVersion, Value = value };
      UpdatePlayerStatistic(update);
    }

    /// <summary>
    /// Sends exp as the value of the AcntExp statistic; the cached accountExp only changes after a
    /// later refresh reads it back.
    /// </summary>
    public static void AddExp(int exp)
    {
      instance.Log(string.Format("Adding {0} Player Exp", exp));
      instance.UpdatePlayerStatistic("AcntExp", exp);
    }

    /// <summary>
    /// Sends 1 to OnlineGamesWon; accountMpWins updates only on the next refresh.
    /// </summary>
    public static void AddMultiplayerWin()
    {
      instance.Log("Incrementing player multiplayer wins");
      instance.UpdatePlayerStatistic("OnlineGamesWon", 1);
    }


    /// <summary>
    /// Called from LoginSuccessful after playerId is stored.
    /// </summary>
    public void GetAccountInfo()
    {
      var request = new GetAccountInfoRequest { PlayFabId = playerId };
      Log(string.Format("Retrieving account info for Playfab ID: {0}", playerId));
      PlayFabClientAPI.GetAccountInfo(request,
        (GetAccountInfoResult result) =>
        {
          // The details are logged only in the editor, because debugMe follows Application.isEditor.
          if (debugMe)
          {
            Log("PlayFab Account Details: ");
            Log(string.Format("ID: {0}", result.AccountInfo.PlayFabId));
            Log(string.Format("Name: {0}", result.AccountInfo.Username));
            Log(string.Format("Date Created: {0}", result.AccountInfo.Created));

            Log(string.Format("Email: {0}", result.AccountInfo.PrivateInfo.Email));
            Log(string.Format("Date Created: {0}", result.AccountInfo.Created));

            Log(string.Format("Title DisplayName: {0}", result.AccountInfo.TitleInfo.DisplayName));
            Log(string.Format("Title First Login: {0}", result.AccountInfo.TitleInfo.FirstLogin));
            Log(string.Format("Title LastLogin: {0}", result.AccountInfo.TitleInfo.LastLogin));
          }

          // The account's display name, once it has one, is copied to playerName and PlayerPrefs.
          if (result.AccountInfo.TitleInfo.DisplayName != null)
          {
            playerName = result.AccountInfo.TitleInfo.DisplayName;
            PlayerPrefs.SetString("PlayerName", playerName);
          }
        },
        (PlayFabError error) =>
        {
          Log(string.Format("Error retrieving account data: {0}", error.ErrorMessage));
        });
    }

    /// <summary>
    /// Reports its outcome through ExpUpdateComplete, which the refresh coroutine is waiting on.
    /// </summary>
    void UpdateCurrentPlayerExp()
    {
      var request = new GetPlayerStatisticsRequest() { StatisticNames = new List<string>() { "AcntExp" } };
      PlayFabClientAPI.GetPlayerStatistics(request,
        (GetPlayerStatisticsResult result) =>
        {
          // An empty result counts as success and leaves accountExp unchanged, so a player with no
          // experience keeps 0.
          if (result.Statistics.Count == 0)
          {
            ExpUpdateComplete(true);
            Log("No exp scored by this player.");
          }
          else if (result.Statistics[0].StatisticName == "AcntExp")
          {
            // previousAccountExp keeps the value from before this read, so hasRankedUp compares
            // the last two fetched values.
            ExpUpdateComplete(true);
            previousAccountExp = accountExp;
            accountExp = result.Statistics[0].Value;
            Log("AcntExp = " + result.Statistics[0].Value);
          }
          else
          {
            ExpUpdateComplete(false);
            Log("Exp result data not recognized");
          }
        },
        (PlayFabError error) =>
        {
          ExpUpdateComplete(false);
          Log("Got error retrieving user exp: " + error.ErrorMessage);
        }
        );
    }
        
    /// <summary>
    /// Maps the callback outcome onto expUpdated; the coroutine polls this each frame.
    /// </summary>
    void ExpUpdateComplete(bool success)
    {
      expUpdated = success ? RequestStatus.Success : RequestStatus.Failure;
    }

    /// <summary>
    /// Unlike the experience read, this marks failure at once when not logged in, instead of
    /// leaving the coroutine to time out.
    /// </summary>
    void UpdateMultiplayerGamesWon()
    {
      if (!connected)
      {
        GamesWonUpdateComplete(false);
        return;
      }
      var request = new GetPlayerStatisticsRequest() { StatisticNames = new List<string>() { "OnlineGamesWon" } };
      PlayFabClientAPI.GetPlayerStatistics(request,
        (GetPlayerStatisticsResult result) =>
        {
          if (result.Statistics.Count == 0)
          {
            GamesWonUpdateComplete(true);
            Log("No OnlineGamesWon scored by this player.");
          }
          else if (result.Statistics[0].StatisticName == "OnlineGamesWon")
          {
            GamesWonUpdateComplete(true);
            accountMpWins = result.Statistics[0].Value;
            Log("OnlineGamesWon = " + result.Statistics[0].Value);
          }
          else
          {
            GamesWonUpdateComplete(false);
            Log("OnlineGamesWon result data not recognized");
          }
        },
        (PlayFabError error) =>
        {
          GamesWonUpdateComplete(false);
          Log("Error retrieving user exp: " + error.ErrorMessage);
        }
        );
    }


    void GamesWonUpdateComplete(bool success)
    {
      gamesWonUpdated = success ? RequestStatus.Success : RequestStatus.Failure;
    }

    /// <summary>
    /// Static entry point for other code; a refresh started while one is running resets the same
    /// shared status fields.
    /// </summary>
    public static void RefreshPlayFabStatistics()
    {
      instance.StartCoroutine(instance.InternalRefreshPlayFabStatistics());
    }


    /// <summary>
    /// Pending means a request is in flight; the two statics are reset to it at the start of each
    /// refresh.
    /// </summary>
    public enum RequestStatus { Success, Failure, Pending };
    static RequestStatus gamesWonUpdated;
    static RequestStatus expUpdated;
    public static bool waitingForUpdate;


    /// <summary>
    /// Waits frame by frame until both statistic reads report, or until 30 seconds pass.
    /// </summary>
    private IEnumerator InternalRefreshPlayFabStatistics(bool startup = false)
    {
      waitingForUpdate = true;
      float timeStarted = Time.time;

      // Both statuses must be Pending before the requests go out, because a callback can set them
      // to a final value.
      expUpdated = gamesWonUpdated = RequestStatus.Pending;

      UpdateMultiplayerGamesWon();
      UpdateCurrentPlayerExp();
      
      // The loop ends only when neither status is Pending.
      while (gamesWonUpdated == RequestStatus.Pending || expUpdated == RequestStatus.Pending)
      {
        // After the timeout, any still-pending status is forced to Failure, so the loop condition
        // clears on the next check.
        if (timeStarted + 30f < Time.time) // If this takes more than 30 seconds, somethings wrong with the request
        {
          instance.Log("Request timed out");
          if (gamesWonUpdated == RequestStatus.Pending)
          {
            gamesWonUpdated = RequestStatus.Failure;
          }
          if (expUpdated == RequestStatus.Pending)
          {
            expUpdated = RequestStatus.Failure;
          }
        }
        yield return null;
      }
      
      // At startup there is no earlier value to compare, so the old and new experience are made
      // equal.
      if (startup)
      {
        previousAccountExp = accountExp;
      }

      waitingForUpdate = false;
    }
    #endregion PlayerAccounts

    #region PlayerStats


    /// <summary>
    /// Experience for rank 2; rank n starts at 50·n(n−1)/2 experience, so rank 3 starts at 150.
    /// </summary>
    private const int firstLevelExp = 50;

    public static int accountExp { get; protected set; }
    /// <summary>
    /// retains the old exp in case there is a level up somewhere
    /// </summary>
    public static int previousAccountExp { get; protected set; }
    public static string playerId { get; private set; }
    /// <summary>
    /// Asks the PlayFab client on each read rather than caching a flag.
    /// </summary>
    public static bool connected { get { return PlayFabClientAPI.IsClientLoggedIn(); } }

    public bool debugMode;
    /// <summary>
    /// name hangs around only so we can have awesome moments in game
    /// </summary>
    public static string playerName { get; protected set; }


    // Player Exp from PlayFab stats
    public static float accountRank { get { return (1 + Mathf.Sqrt(1 + 8f * accountExp / firstLevelExp)) / 2; } }
    /// <summary>
    /// Worked example: accountExp 100 gives sqrt(1 + 8·100/50) = sqrt(17) ≈ 4.12, rank ≈ 2.56, so
    /// the int is 2 and the remainder 0.56; 0 experience gives exactly 1.
    /// </summary>
    public static int accountRankInt { get { return (int)accountRank; } }
    /// <summary>
    /// Fractional progress toward the next rank, from 0 up to just under 1.
    /// </summary>
    public static float accountRankRem { get { return (accountRank) - (accountRankInt); } }

    /// <summary>
    /// Same formula applied to previousAccountExp, for comparing against the current rank.
    /// </summary>
    public static float previousAccountRank { get { return (1 + Mathf.Sqrt(1 + 8f * previousAccountExp / firstLevelExp)) / 2; } }
    public static int previousAccountRankInt { get { return (int)previousAccountRank; } }


    // Multiplayer Wins from PlayFab Stats
    public static int accountMpWins { get; protected set; }


    /// <summary>
    /// Gate for every Log call, so no PlayFab messages appear in builds.
    /// </summary>
    bool debugMe { get { return Application.isEditor; } }
    #endregion PlayerStats


    #region FriendsList
    /// <summary>
    /// Only logs the friends returned, including Steam friends; it stores nothing.
    /// </summary>
    private void GetPlayFabFriendsList()
    {
      Log("GetFriendsList()");
      if (!connected)
      {
        return;
      }

      // IncludeSteamFriends asks PlayFab to also list linked Steam friends.
      var request = new GetFriendsListRequest
      {
        IncludeSteamFriends = true,
      };
      PlayFabClientAPI.GetFriendsList(request,
        (GetFriendsListResult result) =>
        {
          Log("GetFriendsList=>result friendNum: " + result.Friends.Count);
          foreach (var friend in result.Friends)
          {
            Log(string.Format("Friend displayname {0} username {1} playfabId {2}", friend.TitleDisplayName, friend.Username, friend.FriendPlayFabId));
          }
        },
        (PlayFabError error) =>
        {
          Log("GetFriendsList Error "+error.ErrorMessage);
        });
    }

    /// <summary>
    /// Reads friends straight from the Facepunch Steam client, not from PlayFab; the count line
    /// uses Debug.Log directly and ignores debugMe.
    /// </summary>
    private void GetSteamFriendsList()
    {
      List<Facepunch.Steamworks.SteamFriend> friendList = new List<Facepunch.Steamworks.SteamFriend>();
      friendList.AddRange(Steam.client.Friends.AllFriends);
      Debug.Log(string.Format("GetSteamFriendsList friendNum: {0}", friendList.Count));
      foreach (Facepunch.Steamworks.SteamFriend friend in friendList)
      {
        Log(string.Format("{0}", friend.Name));
      }
    }
    #endregion FriendsList

    /// <summary>
    /// Whether the last statistics refresh raised the rank, worked out each time it is read.
    /// </summary>
    public static bool hasRankedUp { get { return accountRankInt != previousAccountRankInt; } }

    /// <summary>
    /// Prefixes messages with a cyan PlayFab tag and passes this as context, so clicking the entry
    /// selects the object.
    /// </summary>
    private void Log(string msg)
    {
      if (debugMe)
      { 
        Debug.Log(string.Format("<color=cyan><b>PlayFab</b></color> {0}", msg), this);
      }
    }

    /// <summary>
    /// In the editor, pressing F lists the Steam friends to the console.
    /// </summary>
    private void Update()
    {
      if (Application.isEditor)
      {
        if (Input.GetKeyDown(KeyCode.F))
        {
          GetSteamFriendsList();
        }
      }
    }

  }
}
