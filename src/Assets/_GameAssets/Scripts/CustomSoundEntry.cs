// the sounds the game plays; a value is the index into CustomSoundManager.sounds
public enum CustomSoundEntry {
	INTRO,
	INTRO_2,
	BUTTON,
	BUTTON_2,
	HOP,
	FAIL,
	BUTTON_FEATURE,
	BUTTON_FEATURE_2,
	BUTTON_LOCKED,
	BONUS,
	BONUS_PROGRESS,
	TILES_GROW_1,
	COLORCHANGE,
	RUBY_COLLECT,
	RUBY_CRUSH,
	GEMS,
	GIFT_OPEN,
	LETTER_COLLECT,
	STAGE_COMPLETE,
	SHARE,
	CLOCK
}
