/*
 * Four screen-corner anchors for a label, stored as a byte; CS1591 missing-doc warnings are
 * silenced around the enum.
 */
#pragma warning disable 1591

namespace CodeStage.AdvancedFPSCounter.Label
{
	public enum LabelAnchor : byte
	{
		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight
	}
}

#pragma warning restore 1591
