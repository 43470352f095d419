// Stand-in for UniWebView 2.x's UniWebViewEdgeInsets: the web view's margins from the screen edges, in points.
public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}
