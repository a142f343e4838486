namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// The gem slots whose note effect images and icon the loading scene merges into the play
    /// atlases: normal, special, event 1 and event 2.
    /// </summary>
    public class IngameLoadingGemData
    {
        private const int SlotCount = 4;

        public static readonly IngameLoadingGemData Instance = new IngameLoadingGemData();

        public class Item
        {
            public int slot;
            public bool isActive;
            /// <summary>Icon address; empty when the slot has none.</summary>
            public string icon;
            /// <summary>Note effect image addresses, in image order; an empty entry keeps its place.</summary>
            public string[] resource;
        }

        public readonly Item[] Items;

        private IngameLoadingGemData()
        {
            Items = new Item[SlotCount];
            for (int i = 0; i < SlotCount; ++i) {
                Items[i] = new Item();
                Items[i].slot = i;
            }
        }

        public void Clear()
        {
            for (int i = 0; i < Items.Length; ++i) {
                Items[i].isActive = false;
                Items[i].icon = null;
                Items[i].resource = null;
            }
        }
    }
}
