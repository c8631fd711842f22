// The start's scenes: "SimpleMenu", "Managers" and "GameScene", which SceneLoader loads in that order,
// built in code with the game's own components, blank placeholders for the art and plain game data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	private static List<Component> made;
	private static List<GameObject> prefabs;
	private static Action after;
	/// <summary>The scene's buttons, by the Type.Method that they are wired to.</summary>
	private static Dictionary<string, UIButton> buttons;

	/// <summary>The panel that the scene's button for a handler brings in after it, "" to put the panel away.</summary>
	private static readonly Dictionary<string, string> panelAfterClick = new Dictionary<string, string>
	{
		{ "MenuManager.StartGame", "warmupPanel" }, { "MenuManager.PlayAgain", "warmupPanel" }, { "MenuManager.RestartGame", "warmupPanel" },
		{ "MenuManager.CancelWarmup", "mainMenuPanel" }, { "MenuManager.BackToMain", "mainMenuPanel" }, { "HUDManager.PauseGame", "pausePanel" },
		{ "MenuManager.SkipWarmup", "" }, { "MenuManager.ResumeGame", "" }, { "MenuManager.AbandonGame", "" }
	};

	/// <summary>Destroys any previous world, registers the scenes and creates the SceneLoader, the game's entry.</summary>
	public static SceneLoader Start()
	{
		Engine.Reset();
		buttons = new Dictionary<string, UIButton>();
		Engine.RegisterScene("SimpleMenu", () => Build(SimpleMenu));
		Engine.RegisterScene("Managers", () => Build(Managers));
		Engine.RegisterScene("GameScene", () => Build(GameScene));
		GameObject go = new GameObject("SceneLoader");
		SceneLoader loader = go.AddComponent<SceneLoader>();
		loader.sceneLoaderCamera = go.AddComponent<Camera>();
		return loader;
	}

	private static void Build(Action scene)
	{
		made = new List<Component>();
		prefabs = new List<GameObject>();
		after = null;
		scene();
		foreach (Component c in made.ToArray())
		{
			Fill(c);
		}
		foreach (GameObject prefab in prefabs)
		{
			Engine.Prefab(prefab);
		}
		if (after != null)
		{
			after();
		}
	}

	private static void SimpleMenu()
	{
		Add<Parameters>("Parameters").centrifugalForceFactor = 0.01f;
		MenuManager menu = Add<MenuManager>("MenuManager");
		menu.endMenuCreditsEarnedObject = Blank("endMenuCreditsEarnedObject", Blank("scoreboard", menu.transform).transform).transform;
		Add<MenuLanguage>("MenuLanguage").mainMenuLoadingLabel = (menu.loadingLabel = Blank("loadingLabel", menu.transform)).AddComponent<SpriteText>();
	}

	private static void Managers()
	{
		Add<AudioManager>("AudioManager");
		Add<Store>("Store");
		Add<UnlockSchemeManager>("UnlockSchemeManager");
		Add<TutorialManager>("TutorialManager");
		Add<NotificationList>("NotificationList");
		NotificationDisplayer notifications = Add<NotificationDisplayer>("NotificationDisplayer");
		notifications.url = Environment.GetEnvironmentVariable("NOTIFICATION_URL")
			?? new Uri(Path.Combine(AppContext.BaseDirectory, "notification-server", "notifications.txt")).AbsoluteUri;
		Add<LanguageManager>("LanguageManager");
		Add<OpenFeintController>("OpenFeintController");
		Add<OpenFeintManager>("OpenFeintManager");
		Add<TapjoyManager>("TapjoyManager");
		Add<HeyzapManager>("HeyzapManager");
		Add<InAppBillingManager>("InAppBillingManager");
		Add<AndroidButtonManager>("AndroidButtonManager");
	}

	private static void GameScene()
	{
		Add<FrameRateAnalyser>("FrameRateAnalyser");
		HUDManager hud = Add<HUDManager>("HUDManager");
		// The escape message: a label that TrooperManager fades in and out.
		hud.trooperShakeOffLabel = Blank("trooperShakeOffLabel", hud.transform);
		hud.trooperShakeOffLabel.AddComponent<SpriteText>().Text = "Trooper shaken off!";
		hud.trooperShakeOffLabel.active = false;
		hud.trooperDistanceStripesColorOn = Color.red;
		hud.trooperDistanceStripesColorOff = new Color(0.25f, 0.25f, 0.25f, 0.5f);
		// The HUD's ending and speed-up messages are the labels that GameLanguage translates.
		GameLanguage texts = Add<GameLanguage>("GameLanguage");
		texts.ingameExplodeLabel = (hud.gameOverOnDeathLabel = Blank("gameOverOnDeathLabel", hud.transform)).AddComponent<SpriteText>();
		texts.ingameBustedLabel = (hud.gameOverOnBustedLabel = Blank("gameOverOnBustedLabel", hud.transform)).AddComponent<SpriteText>();
		texts.ingameSpeedUpLabel = (hud.speedupLabel = Blank("speedupLabel", hud.transform)).AddComponent<SpriteText>();
		hud.speedupLabel.active = hud.gameOverOnDeathLabel.active = hud.gameOverOnBustedLabel.active = false;
		WarmupManager shop = Add<WarmupManager>("WarmupManager");
		Add<FXManager>("FXManager");
		Add<GameEngine>("GameEngine");
		Add<MainShip>("MainShip");
		Add<GameCamera>("GameCamera");
		Add<BustingSequence>("BustingSequence");
		Add<EndingManager>("EndingManager");
		Add<Milestone>("Milestone");
		Add<DummyEntity>("DummyEntity").distanceAhead = 100;
		Add<Skybox>("Skybox");
		Add<Scroller>("Scroller").gameObject.AddComponent<Renderer>();
		Add<SpeedCurveOffsetInitializer>("SpeedCurveOffsetInitializer");

		TunnelWorld();

		BlockerPool blockers = Add<BlockerPool>("BlockerPool");
		blockers.itemPrefab = Prefab<BlockerEntity>("Blocker");
		blockers.itemPrefab.DIE_WarningSign_MaxDisplayDistance = 300;
		blockers.initialPoolSize = 10;
		IncapacitorPool drones = Add<IncapacitorPool>("IncapacitorPool");
		drones.itemPrefab = Prefab<IncapacitorEntity>("Incapacitor");
		drones.initialPoolSize = 10;
		CreditPickPool picks = Add<CreditPickPool>("CreditPickPool");
		picks.itemPrefab = Prefab<CreditBonusPick>("CreditPick");
		picks.initialPoolSize = 5;
		CreditBonusManager credits = Add<CreditBonusManager>("CreditBonusManager");
		credits.bonus_1_Pool = CreditPool(1);
		credits.bonus_5_Pool = CreditPool(5);
		credits.bonus_10_Pool = CreditPool(10);
		Add<BlockerManager>("BlockerManager");
		Add<IncapacitorManager>("IncapacitorManager");

		TrooperManager troopers = Add<TrooperManager>("TrooperManager");
		troopers.trooperPrefab = Prefab<Trooper>("Trooper");
		troopers.indicatorPositions = new Transform[] { Blank("indicatorStart", troopers.transform).transform, Blank("indicatorEnd", troopers.transform).transform };
		troopers.indicatorPositions[1].localPosition = new Vector3(0, 100, 0);

		ZoneManager zones = Add<ZoneManager>("ZoneManager");
		zones.zoneList = new List<Zone> { NewZone("Zone 1", 1, 0, 0.3f), NewZone("Zone 2", 2, 0.3f, 0.6f) };
		zones.zoneList[0].blockerProportion = 0;
		zones.zoneList[0].lengthMin = 2000;
		zones.lastZone = NewZone("Last zone", 2, 0.6f, 1);
		zones.speedChangeList = new SpeedChange[] { NewSpeed(0, 0, 80, 120), NewSpeed(1000, 1500, 100, 150) };

		Patterns.Fill(Add<PatternManager>("PatternManager"), null);
		after = () => Place(shop, hud, texts);
	}

	/// <summary>
	/// Puts each label and counter inside the object that the game shows or hides for it, going by its
	/// name, wires the shop's buttons, then sets the panels as the scene holds them: the main menu
	/// panel shown, the others put away.
	/// </summary>
	private static void Place(WarmupManager shop, HUDManager hud, GameLanguage texts)
	{
		MenuManager menu = MenuManager.singleton;
		MenuLanguage menuTexts = MenuLanguage.singleton;
		NotificationList notices = NotificationList.singleton;
		TutorialManager tutorial = TutorialManager.singleton;
		string[,] panels = { { "mainMenu", "mainMenuPanel" }, { "warmupMenu", "warmupPanel" }, { "pauseMenu", "pausePanel" }, { "endMenu", "gameoverPanel" }, { "notification", "notificationPanel" } };
		foreach (FieldInfo field in typeof(MenuLanguage).GetFields())
		{
			for (int i = 0; i < panels.GetLength(0); i++)
			{
				if (field.Name.StartsWith(panels[i, 0]))
				{
					Into(menu, panels[i, 1], menuTexts, field.Name);
				}
			}
		}
		Into(menu, "newHighscoreMessage", menuTexts, "endMenuNewBestScoreLabel");
		Into(notices, "unlockAchievementObject", notices, "achievementLabel");
		Into(menu, "gameoverPanel", menu, "newHighscoreMessage", "newCreditsLabel");
		Into(menu, "gameoverPanel", notices, "unlockAchievementObject", "counterLabel", "arrowLeft", "arrowRight");
		Into(shop, "tapPointsDisplayer", shop, "tapPointsLabel");
		foreach (string item in new[] { "Shield", "Magnet", "Megaboost" })
		{
			string part = item.ToLower();
			Into(notices, part + "UnlockMessage", menuTexts, "endMenu" + item + "UnlockLabel");
			Into(menu, "gameoverPanel", notices, part + "UnlockMessage");
			Into(shop, part + "StatusActive", texts, "warmup" + item + "ActiveLabel");
			Into(shop, part + "StatusInactive", texts, "warmup" + item + "InactiveLabel");
			Into(shop, part + "StatusMaxCharges", texts, "warmup" + item + "FullLabel");
			Into(shop, part + "StatusNew", texts, "warmup" + item + "NewEquipmentLabel");
			Into(shop, part + "ContainerTeased", texts, "warmup" + item + "TeaseLabel");
			Into(shop, part + "ContainerUnlocked", texts, "warmup" + item + "Title_line1", "warmup" + item + "Title_line2", "warmup" + item + "Help_line1", "warmup" + item + "Help_line2");
			Into(shop, part + "ContainerUnlocked", shop, part + "StatusActive", part + "StatusInactive", part + "StatusMaxCharges", part + "StatusNew",
				part + "PlusButton", part + "MinusButton", part + "CountLabel", part + "PriceLabel");
			Wire(shop, part + "PlusButton", "Buy" + item);
			Wire(shop, part + "MinusButton", "Unbuy" + item);
		}
		Wire(shop, "getCreditsButton", "GetCredits");
		Wire(shop, "getCreditsButtonOnLack", "GetCreditsOnLack");
		// What is left of the shop (its containers, buttons and banner) is in the warmup panel.
		foreach (Transform part in shop.transform)
		{
			part.parent = menu.warmupPanel.transform;
		}
		foreach (string hint in new[] { "Tilt", "Touch", "Incapacitor" })
		{
			Into(tutorial, "tuto" + hint, texts, "tutorial" + hint + "Label");
		}
		foreach (string[] item in new[] { new[] { "shield", "Shield" }, new[] { "booster", "Megaboost" } })
		{
			Into(hud, item[0] + "StatusActive", texts, "ingame" + item[1] + "ActiveLabel");
			Into(hud, item[0] + "StatusInactive", texts, "ingame" + item[1] + "InactiveLabel");
			Into(hud, item[0] + "StatusCharging", texts, "ingame" + item[1] + "ChargingLabel", "ingame" + item[1] + "CooldownLabel");
			Into(hud, item[0] + "HudContainer", hud, item[0] + "StatusActive", item[0] + "StatusInactive");
		}
		Into(hud, "shieldHudContainer", hud, "shieldStatusCharging", "shieldCounter", "shieldChargingCountdown");
		Into(hud, "boosterHudContainer", hud, "megaboostCounterLabel");
		// The HUD root, which the HUD hides, holds the containers, the hints and the megaboost's charging
		// status, which the game never shows.
		Into(hud, "hudGameObject", hud, "shieldHudContainer", "boosterHudContainer", "boosterStatusCharging");
		Into(hud, "hudGameObject", tutorial, "tutoTilt", "tutoTouch", "tutoIncapacitor");
		foreach (UIPanel panel in new[] { menu.warmupPanel, menu.pausePanel, menu.gameoverPanel, menu.notificationPanel })
		{
			menu.panelManager.BringIn(panel);
		}
		menu.LoadMainPanel();
	}

	/// <summary>Moves owner's named labels or objects into holder's named object; inside a hidden one they are hidden.</summary>
	private static void Into(object holder, string container, object owner, params string[] parts)
	{
		GameObject box = Part(holder, container);
		foreach (string name in parts)
		{
			GameObject part = Part(owner, name);
			if (box && part)
			{
				part.transform.parent = box.transform;
				if (!box.active)
				{
					part.SetActiveRecursively(false);
				}
			}
		}
	}

	private static GameObject Part(object owner, string name)
	{
		FieldInfo field = owner.GetType().GetField(name);
		object value = field == null ? null : field.GetValue(owner);
		return value is Component ? ((Component)value).gameObject : value as GameObject;
	}

	/// <summary>Gives the named button (or object) of target a UIButton that sends it method when tapped.</summary>
	private static void Wire(MonoBehaviour target, string name, string method)
	{
		GameObject go = Part(target, name);
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		buttons[target.GetType().Name + "." + method] = button;
	}

	private static void TunnelWorld()
	{
		TunnelManager tunnel = Add<TunnelManager>("TunnelManager");
		tunnel.virtualSectionPrefab = Prefab<VirtualTunnelSection>("VirtualTunnelSection");
		Add<SceneryPieceReserve>("SceneryPieceReserve");
		GraphicalTunnelSection straight = Prefab<GraphicalTunnelSection>("Section");
		GraphicalTunnelSection rocky = Prefab<GraphicalTunnelSection>("RockySection");
		GameObject rock = Blank("Rock", null);
		prefabs.Add(rock);
		GameObject anchor = Blank("anchor", rocky.transform);
		anchor.transform.localPosition = new Vector3(3, -8, 50);
		rocky.anchorPoints = new Transform[] { anchor.transform };
		rocky.environmentPrefabs = new GameObject[] { rock };
		foreach (GraphicalTunnelSection section in new[] { straight, rocky })
		{
			section.followers = new[] { straight, rocky };
			section.followersWeight = new float[] { 1, 1 };
		}
		Add<TunnelSectionReserve>("TunnelSectionReserve").defaultSectionPrefab = straight;
	}

	private static CreditBonusPool CreditPool(int power)
	{
		CreditBonusPool pool = Add<CreditBonusPool>("CreditPool " + power);
		pool.power = power;
		pool.itemPrefab = Prefab<CreditBonusEntity>("Credit " + power);
		pool.initialPoolSize = 10;
		return pool;
	}

	/// <summary>A zone with the given troopers and the range of pattern difficulties it picks from.</summary>
	private static Zone NewZone(string name, int troopers, float difficultyMin, float difficultyMax)
	{
		Zone zone = Add<Zone>(name);
		zone.creditDifficultyMin = zone.incapacitorDifficultyMin = zone.blockerDifficultyMin = difficultyMin;
		zone.creditDifficultyMax = zone.incapacitorDifficultyMax = zone.blockerDifficultyMax = difficultyMax;
		zone.nbEasyTroopersMin = troopers;
		zone.nbEasyTroopersMax = troopers + 1;
		zone.nbMediumTroopersMax = 1;
		zone.nbHardTroopersMax = troopers;
		return zone;
	}

	private static SpeedChange NewSpeed(float distanceMin, float distanceMax, float low, float high)
	{
		SpeedChange speed = Add<SpeedChange>("Speed " + distanceMin);
		speed.distanceMin = distanceMin;
		speed.distanceMax = distanceMax;
		speed.speedLow = low;
		speed.speedHigh = high;
		speed.speedIncapacited = low / 2;
		return speed;
	}

	private static T Add<T>(string name) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		made.Add(component);
		return component;
	}

	private static T Prefab<T>(string name) where T : Component
	{
		T component = Add<T>(name);
		prefabs.Add(component.gameObject);
		return component;
	}

	/// <summary>A blank art object: a child named after what it stands for, with a renderer, an animation and a particle system.</summary>
	private static GameObject Blank(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<Renderer>();
		go.AddComponent<Animation>();
		go.AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>
	/// Gives every unset reference field of an engine or UI type a blank child object named after the
	/// field (a prefab where the name says so), and every unset array or list an empty one.
	/// </summary>
	private static void Fill(Component component)
	{
		for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				Type type = field.FieldType;
				object value = field.GetValue(component);
				if (field.IsDefined(typeof(HideInInspector), false) || value != null && !(value is Object) || value is Object && (Object)value)
				{
					continue;
				}
				if (type.IsArray)
				{
					Type element = type.GetElementType();
					bool blank = element.IsValueType || typeof(Object).IsAssignableFrom(element) && element.Assembly == typeof(Object).Assembly;
					Array array = Array.CreateInstance(element, blank ? 1 : 0);
					if (blank && !element.IsValueType)
					{
						array.SetValue(Placeholder(element, field.Name, component.transform), 0);
					}
					field.SetValue(component, array);
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					field.SetValue(component, Activator.CreateInstance(type));
				}
				else if (typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly)
				{
					field.SetValue(component, Placeholder(type, field.Name, component.transform));
				}
			}
		}
	}

	private static Object Placeholder(Type type, string name, Transform parent)
	{
		if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
		{
			Object asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		GameObject go = Blank(name, parent);
		if (name.Contains("refab"))
		{
			prefabs.Add(go);
		}
		if (type == typeof(GameObject))
		{
			return go;
		}
		return go.GetComponent(type) ?? go.AddComponent(type);
	}

	/// <summary>
	/// A tap on the button wired to Type.Method, sent as EZ GUI's button sends it; the frame in which the
	/// handler runs is stepped, then the panel that the button brings in is shown. A hidden or disabled
	/// button of the scene takes no tap; a handler with no button in the scene gets one made for it.
	/// </summary>
	public static void Click(string handler)
	{
		Tap(handler);
		Engine.Step();
		string panel;
		if (MenuManager.singleton && panelAfterClick.TryGetValue(handler, out panel))
		{
			if (panel == "")
			{
				MenuManager.singleton.panelManager.Dismiss();
			}
			else
			{
				MenuManager.singleton.panelManager.BringIn((UIPanel)typeof(MenuManager).GetField(panel).GetValue(MenuManager.singleton));
			}
		}
	}

	private static void Tap(string handler)
	{
		UIButton wired;
		if (buttons.TryGetValue(handler, out wired))
		{
			if (!wired.gameObject.active || wired.controlState == UIButton.CONTROL_STATE.DISABLED)
			{
				Debug.Log("The button for " + handler + " is " + (wired.gameObject.active ? "disabled" : "hidden") + ": nothing is done");
				return;
			}
			wired.Tap();
			return;
		}
		string[] parts = handler.Split('.');
		Type type = typeof(GameEngine).Assembly.GetType(parts[0]);
		FieldInfo singleton = type == null ? null : type.GetField("singleton", BindingFlags.Public | BindingFlags.Static);
		MonoBehaviour target = singleton == null ? null : singleton.GetValue(null) as MonoBehaviour;
		if (!target)
		{
			Debug.LogError("No " + parts[0] + " to click");
			return;
		}
		UIButton button = new GameObject(handler).AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = parts[1];
		button.Tap();
	}
}
