// Stand-in for the Facebook SDK's FBResult: the text of an answer given to a FacebookDelegate.
public class FBResult
{
    public FBResult(string text)
    {
        Text = text;
    }

    public string Text { get; private set; }
}
