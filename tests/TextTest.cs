/*
 * Checks Lang's lookups after Lang.init, writing into a bare tk2dTextMesh from Mesh. Level 3's
 * tutorial hint is the star-medal text, while level 9's hint is an empty string.
 */
using UnityEngine;
using Xunit;

public class TextTest : GameTest
{
	static tk2dTextMesh Mesh()
	{
		return new GameObject("tm").AddComponent<tk2dTextMesh>();
	}

	[Fact]
	public void TutorialPicksTheLevelsOwnHint()
	{
		Lang.init();
		tk2dTextMesh tm = Mesh();
		Lang.Tutorial(tm, 3, 1);
		Assert.Equal(" Collect the specified number\nof stars to get the Medal!", tm.Shown);
		Lang.Tutorial(tm, 9, 1);
		Assert.Equal("", tm.Shown);
	}

	[Fact]
	public void SetTextCommitsTheTable()
	{
		Lang.init();
		tk2dTextMesh tm = Mesh();
		// setText shows the table entry at once, as read back from Shown.
		Lang.setText(tm, Lang.TXT.LOADING);
		Assert.Equal("Loading...", tm.Shown);
		Lang.setText(tm, Lang.TXT.NEW_BEST_SCORE);
		Assert.Equal("New Best Score", tm.Shown);
	}
}
