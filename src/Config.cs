// The client's build settings sent with every server request.
public static class Config
{
	public static string CLIENT_VERSION = "1.0.0";
}
