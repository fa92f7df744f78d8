using Xunit;

public class SmokeTest : GameTest
{
	[Fact]
	public void MenuStarts()
	{
		Do("Menu ChangeMenu Shop", "wait 1", "screen");
		Assert.NotEmpty(Screen);
	}
}
