/*
 * Runs a self-scrolling circular strip of emblem textures. Init copies the emblem order list,
 * hooks the panel's data callback and starts at a random index. Update then pushes the scroll
 * position forward by ScorllX every frame. The panel calls EmblemUpdateData to refill each reused
 * control as items come into view.
 */
using System;
using UnityEngine;


namespace com.quaretra.superstar.app.view
{
	public class TitleEmblem : MonoBehaviour
	{
		public UIDraggableCircularPanel EmblemPanel;
		public UITexture[] EmblemObjectList;

		private FastArray<EmblemInfo> EmblemInfoList;

		public float ScorllX = 1.5f;
		private float X = 0;

		public bool IsInit { get; private set; }
		public void Init()
		{
			IsInit = true;
			int EmblemSize = EmblemInfo.OrderList.Count;
			EmblemInfoList = new FastArray<EmblemInfo>( EmblemSize );
			foreach( var emblemInfo in EmblemInfo.OrderList ) EmblemInfoList.Add( emblemInfo );
			
			// Range with int bounds excludes the maximum, so the start index is 0 to EmblemSize -
			// 1; an empty list gives 0.
			int RandomEmblemId = UnityEngine.Random.Range( 0, EmblemSize );
			EmblemPanel.OnEventUpdateData = EmblemUpdateData;
			EmblemPanel.SetItemCount( EmblemSize, 0, false );
			EmblemPanel.SetFirstIndex( RandomEmblemId, false );

			// Update continues from the panel's position after SetFirstIndex, so the strip does
			// not jump back to zero.
			X = EmblemPanel.CurrentScrollPosition;
		}

		void EmblemUpdateData( UIDraggableCircularPanel.OnEventUpdateDataParam e )
		{
			// The control's own slot index picks the texture widget and the data offset picks the
			// emblem, so one widget shows different emblems as the strip moves.
			EmblemObjectList[ e.controlOriginalArrayIndex ].SetTexture( ( TexturePath )EmblemInfoList[ e.offsetIndex ].DownloadPath, true );
		}

		void Update()
		{
			EmblemPanel.SetScroll( X, false );
			X += ScorllX;
		}
	}
}
