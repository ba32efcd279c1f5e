/*
 * Enumerates the fields saved for each play and which past play a history lookup targets.
 */
using UnityEngine;

public enum SavedDataType {
	TotalNotesInSong,
	BeatSong,
	HighScorePlayIndex,
	Score,
	NoteScore,
	Date,
	TimeOfDay,
	TimePlayed,
	PlayerQuit,
	InstrumentName
}

public enum FindSongHistory {
	PreviousPlay,
	BestPlay,
	SpecificPlay
}
