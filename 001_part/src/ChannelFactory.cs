public class ChannelFactory
{
    public static CookieChannel<T> CreateCookieChannel<T>(string key, string gameObjectName)
    {
        throw new System.NotImplementedException("not implemented");
    }

    public static FileChannel<T> CreateFileChannel<T>(string key, bool encrypted)
    {
        throw new System.NotImplementedException("not implemented");
    }

    public static ServerChannel<T> CreateServerChannel<T>(string key, string gameObjectName)
    {
        throw new System.NotImplementedException("not implemented");
    }
}
