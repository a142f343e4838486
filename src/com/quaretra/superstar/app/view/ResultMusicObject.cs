/*
 * Wraps a MusicObject for the result screen. Awake registers it under "music", and Refresh draws
 * it with all three flags false, hides its Bar and always shows the Reflection.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view {
public class ResultMusicObject : View {

    public MusicObject Music;

    public UICache Reflection;

    public class Params {
        
        public MusicObject.Params   musicParam;
    }

    // ------------------------------------------------
    //  override methods
    // ------------------------------------------------

    private void Awake()
    {
        AddView("music", Music);
    }

    public void Refresh( ResultMusicObject.Params p)
    {
        Music.Refresh(p.musicParam, false, false, false);
        Music.Bar.gameObject.SetActive(false);
        Reflection.gameObject.SetActive(true);
    }
}

}
