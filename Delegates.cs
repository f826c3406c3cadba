/// <summary>
/// Event handler signatures for highscore saves and loads, channel completion with a boolean
/// status, and Facebook publishing.
/// </summary>
public delegate void HighscoreSavedHandler(object sender, HighscoreItem item);
public delegate void HighscoreLoadedHandler(object sender, System.EventArgs args);

public delegate void ChannelEventHandler<T>(IChannel<T> sender, bool status);

public delegate void FacebookPublishEventHandler(object sender, FacebookPublishEventArgs args);
