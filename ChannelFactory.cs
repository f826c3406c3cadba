/// <summary>
/// Static helpers that build the three channel kinds: cookie channels with a fixed content target,
/// file channels with an encryption flag, and server channels pointed at the get and post URLs
/// currently stored in Config.Item.
/// </summary>
public class ChannelFactory
{
    public static CookieChannel<T> CreateCookieChannel<T>(string key, string gameObjectName)
    {
        return new CookieChannel<T>(key, gameObjectName, "UnityContent");
    }

    public static FileChannel<T> CreateFileChannel<T>(string key, bool encrypted)
    {
        FileChannel<T> channel = new FileChannel<T>(key);
        channel.Encrypt = encrypted;
        return channel;
    }

    public static ServerChannel<T> CreateServerChannel<T>(string key, string gameObjectName)
    {
        return new ServerChannel<T>(GameBase.Name, key, Config.Item.BaseGetURL, Config.Item.BasePostURL);
    }
}
