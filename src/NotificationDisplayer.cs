/*
 * Downloads a text file of in-game notifications and keeps the lines meant for this platform,
 * version and language whose ids are newer than the last one read. It then shows them one at a
 * time on the notification panel. CheckForNotifications starts the request, and Update polls it,
 * retrying on failure. After parsing, Update calls UpdateNotifications each frame, which moves the
 * engine into the Notification state and shows the head of the queue. NotificationRead records the
 * id as read in PlayerPrefs and advances the queue. NotNow, or reaching the end of the queue,
 * leaves through LeaveNotifications, which blocks new checks for two hours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationDisplayer : MonoBehaviour {

    public static NotificationDisplayer singleton;

    public string url = "http://notifications.example/busted/notifications/notifications.txt";

	public SpriteText message;
	public UIButton urlButton;

    private WWW www;
    /// <summary>
    /// True once the file has been parsed; from then on Update drives the display instead of
    /// polling the request.
    /// </summary>
    private bool fetched;

	/// <summary>
	/// Set while a notification is on screen, so UpdateNotifications does not redraw it every
	/// frame.
	/// </summary>
	private bool showing;

    // The next time we should look for new notifications
    private float nextRecheckTime;

    protected class Notification
    {
        public Notification(int id, string message, string url, string identifier)
        {
            this.id = id;
            this.message = message;
            this.url = url;
            this.identifier = identifier;
        }

        public string message;
        public string url;
        public int id;
        public string identifier;
    }

    /// <summary>
    /// Notifications still to show, in file order; the head is the one currently on screen.
    /// </summary>
    protected LinkedList<Notification> notificationList = new LinkedList<Notification>();

	void Awake()
	{
		if(singleton!=null) Debug.LogError("There are two NotificationDisplayers in the scene");
		singleton = this;
	}

	public void Start()
	{
		CheckForNotifications();
	}

	void Update()
	{
        if (!GameEngine.singleton) return;

		if(fetched)
		{
			UpdateNotifications();
		}
		else if(www != null && www.isDone)
		{
			try
			{
				// A failed download, or an exception while parsing, re-requests the same URL, so
				// fetching repeats until it succeeds.
				if(www.error != null)
				{
        			www = new WWW(url);
				}
				else
				{
                    FlurryAgent.singleton.logEvent("Notification file received");

                    ParseNotifications(www.text);
				}
			}
			catch(Exception)
			{
        		www = new WWW(url);
			}
		}
        // Outside the main menu and notification states the object deactivates itself, which stops
        // its Update until CheckForNotifications reactivates it.
        if (GameEngine.singleton.state != GameEngine.State.MainMenu && GameEngine.singleton.state != GameEngine.State.Notification)
		{
			gameObject.active = false;
		}
	}

	public void CheckForNotifications()
	{
        if (!GameEngine.singleton) return;

        // Checks are skipped before nextRecheckTime and while a notification is showing; otherwise
        // the queue is cleared and a fresh request is started.
        if (Time.time < nextRecheckTime) return;

        if (GameEngine.singleton.state == GameEngine.State.Notification) return;

        FlurryAgent.singleton.logEvent("Check notifications");
		gameObject.active = true;
        notificationList.Clear();
		fetched = false;

		www = new WWW(url);
	}

    /// <summary>
    /// Each line reads id;platforms;version;language;message, optionally followed by ;url. Lines
    /// starting with % are skipped, and | in the message becomes a line break. A line is kept only
    /// if its id exceeds the stored read index, one of its platform codes matches, and both version
    /// and language match or are *. Lines too short or unparsable are dropped.
    /// </summary>
    protected void ParseNotifications(string text)
    {
        bool initializing = !PlayerPrefs.HasKey("INGAME_NOTIFICATION_INDEX");

        if (initializing)
        {
            // The first time we launch the game, we set the notification index to 0
            // Otherwise, it'll be stuck on this value forever and never see any notification
            PlayerPrefs.SetInt("INGAME_NOTIFICATION_INDEX", 0);
        }

        string[] readNotifications = text.Split('\n');

        foreach (string notificationContent in readNotifications)
        {
            try
            {
                if (notificationContent.StartsWith("%")) continue;

                string[] parameters = notificationContent.Split(';');

                int id                      = int.Parse(parameters[0]);
                if (id <= PlayerPrefs.GetInt("INGAME_NOTIFICATION_INDEX")) continue;

                string platformString       = parameters[1];
                // Either magic code, or iOS
                if(!platformString.Contains("*"))
                if(!platformString.Contains("I") || Application.platform != RuntimePlatform.IPhonePlayer)
                // Or Android
                if(!platformString.Contains("G") || Application.platform != RuntimePlatform.Android)
                // Or Webplayer
                if(!platformString.Contains("W") || (Application.platform!=RuntimePlatform.WindowsWebPlayer && Application.platform!=RuntimePlatform.OSXWebPlayer))
                // Or Debug (need to be in editor or to have a DEBUG key)
                if (!platformString.Contains("D") || (!Application.isEditor && !PlayerPrefs.HasKey("DEBUG"))) continue;
                
                string versionRequired      = parameters[2];
                if (versionRequired != "*" && versionRequired != Parameters.singleton.versionName) continue;

                string languageRequired     = parameters[3];
                if (languageRequired != "*" && languageRequired.ToLower() != LanguageManager.GetLanguage().ToLower()) continue;

                string messageContent       = parameters[4].Replace("|", "\n");

                string url                  = parameters.Length>5?parameters[5]:null;

                // On the first run nothing is queued; instead the index moves to each matching id,
                // so everything already in the file counts as read. Example: if ids 3 and 5 match,
                // the index ends at 5 and nothing is displayed.
                if (initializing)
                {
                    PlayerPrefs.SetInt("INGAME_NOTIFICATION_INDEX", id);
                }
                else
                {
                    notificationList.AddLast(new Notification(id, messageContent, url, id+"."+platformString+"."+versionRequired+"."+languageRequired));
                }
            }
            catch (Exception)
            {
                // malformed notification. Just move to the next one
            }
        }

        fetched = true;
    }

    protected void UpdateNotifications()
    {
		// Shows the head of the queue only when nothing is on screen, the queue is non-empty and
		// the engine is in the main menu or already in Notification.
		if(showing) 
			return;
		if(notificationList.Count == 0) 
            return; 
        if (GameEngine.singleton.state != GameEngine.State.MainMenu && GameEngine.singleton.state != GameEngine.State.Notification) 
            return;

        if (GameEngine.singleton.state != GameEngine.State.Notification)
        {
            GameEngine.singleton.state = GameEngine.State.Notification;
        }

        MenuManager.singleton.ShowNotificationPanel(true);

        Notification notification = notificationList.First.Value;
        Tools.SetLabelText(message, notification.message);
        showing = true;
        FlurryAgent.singleton.logEvent("Display notification "+notification.identifier);

        // The link button is shown only when the line had a url field.
        urlButton.gameObject.SetActiveRecursively(notification.url!=null);
    }

	public void NotificationRead()
	{
        FlurryAgent.singleton.logEvent("Press NOTIFICATION READ");
        Notification notification = notificationList.First.Value;
        // Storing this id makes later parses skip this notification and every one with a lower id.
        PlayerPrefs.SetInt("INGAME_NOTIFICATION_INDEX", notification.id);
        notificationList.RemoveFirst();

		showing = false;

        if (notificationList.Count != 0)
		{
			showing = false;
			UpdateNotifications();
		}
        else
        {
            LeaveNotifications();
        }
	}

    public void GoToURL()
    {
        FlurryAgent.singleton.logEvent("Press GO TO URL");
        Application.OpenURL(notificationList.First.Value.url);
    }

    public void NotNow()
    {
        FlurryAgent.singleton.logEvent("Press NOT NOW");
        // Leaving without reading keeps the index unchanged, so the same notifications come back
        // at the next check.
        LeaveNotifications();
    }

    public void LeaveNotifications()
    {
        showing = false;

        nextRecheckTime = Time.time + 7200; // Do not check notifications again for 2 hours

        gameObject.active = false;

        notificationList.Clear();

        GameEngine.singleton.state = GameEngine.State.MainMenu;

        MenuManager.singleton.ShowNotificationPanel(false);
    }
}
