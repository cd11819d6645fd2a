using Xunit;

public class BootTests : GameTest {

	[Fact]
	public void TheGameBootsToTheTitleAndStartAsksHowToBegin() {
		Assert.Contains("\"スタートをタッチしてね！\"", Play("wait 450", "dump"));
		string shown = Play("tap 320 780", "wait 100", "dump");
		Assert.Contains("\"新しくはじめる\"", shown);
		Assert.Contains("\"以前のつづきから\"", shown);
	}
}
