// Stands in for the native share plug-in (SocialConnector) that the share screen calls with a text,
// a URL and the path of a screenshot. There is no phone share sheet here, so it prints the three.
namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			System.Console.WriteLine("share text: " + text);
			System.Console.WriteLine("share url: " + url);
			System.Console.WriteLine("share image: " + textureUrl);
		}
	}
}
