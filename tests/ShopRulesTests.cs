// Rules that need no scene of their own: Tools' conversions and angle clamps, Store's prices, and
// UnlockSchemeManager's progression (the start's world gives the singletons).
using UnityEngine;
using Xunit;

public class ShopRulesTests
{
	/// <summary>
	/// Expects meters as kilometres with three decimals: 45 becomes 0.045 km, 1000 becomes 1.000
	/// km.
	/// </summary>
	[Theory]
	[InlineData(0, "0.000 km")]
	[InlineData(45, "0.045 km")]
	[InlineData(12345, "12.345 km")]
	[InlineData(1000, "1.000 km")]
	public void ConvertToKmPadsThreeDecimals(int meters, string text)
	{
		Assert.Equal(text, Tools.ConvertToKm(meters));
	}

	/// <summary>
	/// Expects truncation toward zero, not rounding: 2.97 gives 2.9 and -12.34 gives -12.3.
	/// </summary>
	[Theory]
	[InlineData(2.97f, "2.9")]
	[InlineData(3f, "3.0")]
	[InlineData(0.05f, "0.0")]
	[InlineData(-0.5f, "-0.5")]
	[InlineData(-12.34f, "-12.3")]
	public void ConvertOneDecimalTruncates(float value, string text)
	{
		Assert.Equal(text, Tools.ConvertOneDecimal(value));
	}

	/// <summary>
	/// Expected ranges are [0, 360) and (-180, 180]: 190 becomes -170, and both 180 and -180 give
	/// 180.
	/// </summary>
	[Theory]
	[InlineData(-30f, 330f, -30f)]
	[InlineData(370f, 10f, 10f)]
	[InlineData(720f, 0f, 0f)]
	[InlineData(190f, 190f, -170f)]
	[InlineData(180f, 180f, 180f)]
	[InlineData(-180f, 180f, 180f)]
	[InlineData(-450f, 270f, -90f)]
	public void DegreeClampsBringAnglesInRange(float angle, float in360, float in180)
	{
		Assert.Equal(in360, Tools.ClampAngle360(angle), 3);
		Assert.Equal(in180, Tools.ClampAngle180(angle), 3);
	}

	/// <summary>
	/// Values are multiples of π: 3.5π reduces to 1.5π, or to -0.5π in the signed range.
	/// </summary>
	[Theory]
	[InlineData(-0.5f, 1.5f, -0.5f)]
	[InlineData(4.25f, 0.25f, 0.25f)]
	[InlineData(3.5f, 1.5f, -0.5f)]
	[InlineData(-3.5f, 0.5f, 0.5f)]
	public void RadianClampsBringAnglesInRange(float turns, float in2Pi, float inPi)
	{
		Assert.Equal(in2Pi * Mathf.PI, Tools.ClampAngle2Pi(turns * Mathf.PI), 3);
		Assert.Equal(inPi * Mathf.PI, Tools.ClampAnglePi(turns * Mathf.PI), 3);
	}

	/// <summary>
	/// Expects the signed shortest turn: 350 to 10 is +20 across zero, not -340; the reverse is
	/// -20.
	/// </summary>
	[Theory]
	[InlineData(350f, 10f, 20f)]
	[InlineData(10f, 350f, -20f)]
	[InlineData(0f, 90f, 90f)]
	[InlineData(90f, -90f, 180f)]
	[InlineData(-720f, 45f, 45f)]
	public void GetAngleDistanceTurnsTheShortWay(float from, float to, float distance)
	{
		Assert.Equal(distance, Tools.GetAngleDistance(from, to), 3);
		Assert.Equal(Mathf.Abs(distance), Tools.GetAngleDistanceAbs(from, to), 3);
	}

	[Fact]
	public void FadeOutHidesTheLabelsItFadesAndFadeInShowsThem()
	{
		// Fades advance on stepped frames, so each World.Run lets the fade finish before checking.
		World.Start();
		GameObject item = new GameObject("item");
		GameObject label = new GameObject("label");
		label.transform.parent = item.transform;
		label.AddComponent<SpriteText>().Text = "hello";
		Tools.FadeAlphaHierarchy(new[] { item }, 0.5f, new[] { 0f }, 1, false);
		World.Run(1);
		// The fade-out reaches the child label and deactivates it.
		Assert.False(label.active);
		label.active = true;
		Tools.FadeAlphaHierarchy(new[] { item }, 0.5f, new[] { 0f }, 1, true);
		World.Run(1);
		Assert.True(label.active && label.GetComponent<SpriteText>().Visible);

		// A delayed fade-out leaves the label as it is until the delay is over.
		Tools.FadeAlphaHierarchy(new[] { item }, 0.5f, new[] { 1f }, 1, false);
		// Half a second is still inside the one-second delay, so alpha stays 1.
		World.Run(0.5f);
		Assert.Equal(1, label.GetComponent<SpriteText>().color.a);
		World.Run(1.5f);
		Assert.False(label.active);
	}

	[Theory]
	[InlineData("Shield", 100)]
	[InlineData("Magnet", 500)]
	[InlineData("Megaboost", 1500)]
	public void StoreSellsAtThePriceAndRefusesWhenShort(string item, int price)
	{
		World.Start();
		Store store = Store.singleton;
		// Methods are looked up by name, so one test covers all three items.
		System.Func<bool> canBuy = () => (bool)typeof(Store).GetMethod("CanBuy" + item).Invoke(store, null);
		System.Action buy = () => typeof(Store).GetMethod("Buy" + item).Invoke(store, null);
		System.Action unbuy = () => typeof(Store).GetMethod("Unbuy" + item).Invoke(store, null);
		// One credit short: CanBuy refuses and Buy leaves credits untouched.
		store.credits = price - 1;
		Assert.False(canBuy());
		buy();
		Assert.Equal(price - 1, store.credits);
		// At the exact price the credits drop to 0 and are saved; the -1 default would expose a
		// missing key.
		store.credits = price;
		Assert.True(canBuy());
		buy();
		Assert.Equal(0, store.credits);
		Assert.Equal(0, PlayerPrefs.GetInt(Parameters.CREDITS, -1));
		// Unbuy refunds the full price in memory and in PlayerPrefs.
		unbuy();
		Assert.Equal(price, store.credits);
		Assert.Equal(price, PlayerPrefs.GetInt(Parameters.CREDITS));
	}

	[Fact]
	public void StoreCountsCreditsEarnedSinceTheWarmupWasSkipped()
	{
		World.Start();
		// Only the 15 earned after SkipWarmup count as new, while the saved total keeps the
		// earlier 300.
		Store.singleton.credits = 300;
		Store.singleton.SkipWarmup();
		Store.singleton.BonusCaptured(5);
		Store.singleton.BonusCaptured(10);
		Assert.Equal(15, Store.singleton.GetNewCredits());
		Assert.Equal(315, PlayerPrefs.GetInt(Parameters.CREDITS));
	}

	/// <summary>
	/// The fixed order Shield, Magnet, Megaboost lets progressions compare as arrays.
	/// </summary>
	private static int[] States()
	{
		UnlockSchemeManager unlocks = UnlockSchemeManager.singleton;
		return new[] { unlocks.ShieldState, unlocks.MagnetState, unlocks.MegaboostState };
	}

	[Fact]
	public void UnlocksGoShieldThenMagnetThenMegaboostEachOnceUsed()
	{
		World.Start();
		UnlockSchemeManager unlocks = UnlockSchemeManager.singleton;
		GameEngine engine = GameEngine.singleton;
		const int A = UnlockSchemeManager.ANONYMOUS, L = UnlockSchemeManager.LOCKED, J = UnlockSchemeManager.JUST_UNLOCKED,
			U = UnlockSchemeManager.UNBOUGHT, N = UnlockSchemeManager.NORMAL;
		// A fresh save starts with Shield locked and the rest anonymous.
		Assert.Equal(new[] { L, A, A }, States());
		Assert.False(unlocks.AllowShieldPurchase());
		// The first game's end unlocks Shield and makes Magnet locked.
		unlocks.GameEnded();
		Assert.Equal(new[] { J, L, A }, States());
		Assert.True(unlocks.AllowShieldPurchase() && unlocks.HighlightShield() && unlocks.ShowShieldUnlockMessage());
		// A game without a shield demotes it to unbought: still highlighted, with no unlock
		// message.
		unlocks.StartGame();
		unlocks.GameEnded();
		Assert.Equal(new[] { U, L, A }, States());
		Assert.True(unlocks.HighlightShield());
		Assert.False(unlocks.ShowShieldUnlockMessage());
		// A shield held at StartGame counts as use: the highlight goes off, and the game's end
		// makes Shield normal and unlocks Magnet.
		engine.nbShields = 1;
		unlocks.StartGame();
		Assert.False(unlocks.HighlightShield());
		unlocks.GameEnded();
		Assert.Equal(new[] { N, J, L }, States());
		Assert.True(unlocks.AllowMagnetPurchase() && unlocks.ShowMagnetUnlockMessage());
		Assert.False(unlocks.AllowMegaboostPurchase());
		// magnetActive, then nbMegaboosts, mark the next items as used in the same way.
		engine.magnetActive = true;
		unlocks.StartGame();
		unlocks.GameEnded();
		Assert.Equal(new[] { N, N, J }, States());
		engine.nbMegaboosts = 1;
		unlocks.StartGame();
		unlocks.GameEnded();
		Assert.Equal(new[] { N, N, N }, States());
		Assert.True(unlocks.AllowMegaboostPurchase());
		Assert.False(unlocks.HighlightMegaboost() || unlocks.ShowMegaboostUnlockMessage());
		Assert.Equal(N, PlayerPrefs.GetInt(Parameters.UNLOCK_MEGABOOST_STATE));
	}
}
