using UnityEngine;

public enum BlendMode {
	Copy,	// Copy from DC to AC
	Multiply,		// SRC * DST
	MultiplyDouble,		// SRC * DST * 2
	Add,	// SRC + DST
	/// <summary>
	/// Adds with the overlap removed, so 0.5 and 0.5 give 0.75.
	/// </summary>
	AddSmoooth, // SRC + DST - SRC * DST
	Blend	// Linear interpolation from SRC to DST
}
