// the songs of CustomSoundManager.songs, in their order
public enum CustomSongEntry {
	SCALE,
	TWINKLE_TWINKLE,
	JINGLE_BELLS,
	HAPPY_BIRTHDAY,
	AMAZING_GRACE
}
