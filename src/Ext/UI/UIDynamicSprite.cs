/// <summary>A sprite whose name and colour the code sets at run time; a UISprite in every respect.</summary>
public class UIDynamicSprite : UISprite
{
}
