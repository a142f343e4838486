/*
 * Holds an optional icon type, icon code and quantity for one package entry. At construction it
 * looks up the icon code in ExtraResourceControl to keep that resource's download path.
 */
namespace com.quaretra.superstar.app.control.contents.model
{
    public class PackageItem
    {
        public PackageItem( short? iconType, short? icon, int? quantity )
		{
			IconType = iconType;
			Icon = icon;
			Quantity = quantity;
            // IconDownloadPath stays null when the icon code is absent, is not found, or does not
            // refer to an icon resource.
            if( icon.HasValue )
            {
				var extraResData = ExtraResourceControl.Find( icon.Value );
				if( extraResData != null )
                {
					if( extraResData.IsIcon )
                        IconDownloadPath = extraResData.DownloadPath;
                }
            }
		}

        public short? IconType
        {
            get;
            private set;
        }
		public short? Icon
        {
            get;
            private set;
        }
		public int? Quantity
        {
            get;
            private set;
        }
        public WWWFile.DownloadPath IconDownloadPath
        {
            get;
            private set;
        }
        /// <summary>
        /// Requires all three values; IconDownloadPath is not checked.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return IconType.HasValue && Icon.HasValue && Quantity.HasValue;
            }
        }
    }
}
