namespace Taps.Models {

	// Which edition the player has: a limited trial, the free edition with ads, or the paid game
	public enum AppMode {
		Trial,
		Ads,
		Paid
	}

	// NONE is the store build; Off is a build without a store, which is treated as paid
	public enum PlatformOverride {
		NONE,
		Off
	}

	// Standard games use plus taps only, advanced games mix plus and minus taps
	public enum GameMode {
		Standard,
		Advanced
	}

}
