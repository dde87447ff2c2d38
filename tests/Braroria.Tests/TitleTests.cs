using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleMenuShowsAtStart()
	{
		Play.Start();
		string screen = Play.Run("show");
		Assert.Contains("MainMenu/Buttons/SinglePlayer", screen);
	}
}
