// Stand-in for the Facebook SDK (a sign-in service): FBResult, the answer handed to callbacks, and the callback delegates.
public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isGameShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }
}
