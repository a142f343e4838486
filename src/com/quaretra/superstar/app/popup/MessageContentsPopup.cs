/*
 * Shows a message with an optional downloadable image and an optional claim row for an attachment.
 * OnBuild lays the popup out from the top: it places the image and moves the message below it,
 * sums the message label heights, grows the background when the content is tall, and then pins the
 * bottom line and claim row to the background's bottom. Tapping the image opens its URI. Tapping
 * the claim row checks the expiry and then handles an inventory-full case, requests the attachment
 * and shows the rewards, or shows an expired notice.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.contents;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.type;

using System.Collections.Generic;

namespace com.quaretra.superstar.app.popup {
	public class MessageContentsPopup : Popup {
		/// <summary>
		/// Hides Popup.Params; every handler here casts ParamBuffer to this type, so callers must
		/// open the popup with it.
		/// </summary>
		public new class Params : Popup.Params {
			public string btnReceiptText;
			
			// 이미지입력 (헤더 하단 ~ 유닛 하단)
			public WWWFile.DownloadPath imageDownloadPath;
			public Uri imageURI;

			// 수 데이터
			public DateTime expiredTime;
			public long objectID;
			public bool isInvenFullMsg;
			public bool isReceipt;
			public bool isInvenFullExcept;
			
			public Params() {}
		}

		/// <summary>
		/// The row is placed 45 units above the given bottom, so a bottom of 600 gives y = -555.
		/// When icon and label both show, the icon is right-pivoted and the label left-pivoted at
		/// one shared x, so they meet there. With a label 100 wide and an icon 40 wide, the total
		/// is 140 and x = -70 + 40 = -30, so the icon spans -70 to -30 and the label -30 to 70,
		/// centring the pair.
		/// </summary>
		public void ResetReceiptPosition(float bottom) {
			Vector3 localP = ReceiptBase.transform.localPosition;
			localP.y = -(bottom - 45);
			ReceiptBase.transform.localPosition = localP;
			
			if (ReceiptIcon && ReceiptIconVisible && ReceiptLabel && ReceiptLabelVisible) {
				ReceiptIcon.sprite.pivot = UIWidget.Pivot.Right;
				ReceiptLabel.pivot = UIWidget.Pivot.Left;
				
				Vector2 receiptSize = Vector2.Scale(new Vector2(ReceiptLabel.transform.localScale.x, ReceiptLabel.transform.localScale.y), ReceiptLabel.relativeSize);
				float iconX = ReceiptIcon.sprite.cachedTransform.localScale.x;
				receiptSize.x += iconX;
				
				Vector3 iconLocalP = ReceiptIconBase.transform.localPosition;
				Vector3 labelLocalP = ReceiptLabelBase.transform.localPosition;
				
				labelLocalP.x = iconLocalP.x = -(receiptSize.x / 2) + (iconX * 1.0f);
				
				ReceiptIconBase.transform.localPosition = iconLocalP;
				ReceiptLabelBase.transform.localPosition = labelLocalP;
			}
		}
		
		/// <summary>
		/// Moves MessageBase down by the image height plus ImageBottomPadding. The image collider
		/// is sized to the image scale with its center half a height down, so it covers an image
		/// hanging from its top edge. It returns the image height without padding, which OnBuild
		/// adds.
		/// </summary>
		private void InitImage(out float height) {
			Params pms = (Params)ParamBuffer;
			UIWidgetExtension.SetTexture(Image, pms.imageDownloadPath, true, true, null);
			ImageVisible = true;
			
			Vector3 localP = MessageBase.transform.localPosition;
			localP.y -= (Image.transform.localScale.y + ImageBottomPadding);
			MessageBase.transform.localPosition = localP;
			
			Vector3 imgScale = Image.transform.localScale;
			Vector3 imgCenter = ImageBoxCollider.center;
			imgCenter.y = -(imgScale.y/2);
			ImageBoxCollider.center = imgCenter;
			ImageBoxCollider.size = imgScale;
			
			height = Image.transform.localScale.y;
		}
		
		/// <summary>
		/// The offset of 81 keeps the line above the claim row, which sits 45 above the same
		/// bottom.
		/// </summary>
		private void ResetLineBottomPosition(float bottom) {
			Vector3 localP = LineBottom.transform.localPosition;
			localP.y = -(bottom - 81);
			LineBottom.transform.localPosition = localP;
		}
		
		public BoxCollider ReceiptBaseBoxCollider;
		public BoxCollider ImageBoxCollider;
		
		public UICache LineTop;
		public UICache LineBottom;
		
		public UICache ReceiptBase;
		public UICache ReceiptIconBase;
		public UICache ReceiptIcon;
		public UICache ReceiptLabelBase;
		public UILabel ReceiptLabel;
		
		public float ImageBottomPadding = 40;
		public float MessageBottomPadding = 30;

		public bool ReceiptIconVisible {
			set {
				if (ReceiptIcon && ReceiptIcon.gameObject) {
					ReceiptIcon.gameObject.SetActive(value);
				}
			}
			get {
				return (ReceiptIcon && ReceiptIcon.gameObject) ? ReceiptIcon.gameObject.activeSelf : false;
			}
		}
		public bool ReceiptLabelVisible {
			set {
				if ((ReceiptLabel != null) && (ReceiptLabel.gameObject != null)) {
					ReceiptLabel.gameObject.SetActive(value);
				}
			}
			get {
				return ((ReceiptLabel != null) && (ReceiptLabel.gameObject != null)) ? ReceiptLabel.gameObject.activeSelf : false;
			}
		}
		
		public string ReceiptText {
			set {
				if ((ReceiptLabel != null) && (ReceiptLabel.gameObject != null)) {
					ReceiptLabel.text = value;
				}
			}
			get {
				return ((ReceiptLabel != null) && (ReceiptLabel.gameObject != null)) ? ReceiptLabel.text : null;
			}
		}
		
		protected override void OnBuild ()
		{
			Params pms = (Params)ParamBuffer;
			
			if (!string.IsNullOrEmpty(pms.btnReceiptText)) {
				ReceiptText = pms.btnReceiptText;
			}
			
			// adjust
			float deltaY = 0;
			float labelHeight = 0;
			
			// 이미지 높이 조정 및 초기화
			if ((pms.imageDownloadPath != null) 
				&& (!string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.Url(pms.imageDownloadPath)))
				&& (!string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.FilePath(pms.imageDownloadPath)))
			) {
				InitImage(out deltaY);
				deltaY += ImageBottomPadding;
			}
			
			// 메시지 높이 조정
			for (int i = 0; i < MessageLabel.Length; i++)
			{
				labelHeight += Vector2.Scale(
						new Vector2(MessageLabel[i].transform.localScale.x, MessageLabel[i].transform.localScale.y), 
						MessageLabel[i].relativeSize
					).y;
			}
			if (MessageLabel.Length > 0) {
				labelHeight += MessageBottomPadding;
			}
			
			// 수령버튼 조정
			
			float height = 219 + deltaY + labelHeight;
			if (height > 590) {
				Vector3 bgScale = Bg.transform.localScale;
				bgScale.y = height;
				Bg.transform.localScale = bgScale;
			}
			
			// This must run after the resize, because the bottom line and claim row are both
			// pinned to this value.
			float bgHeight = Bg.transform.localScale.y - Bg.transform.localPosition.y;

			ResetLineBottomPosition(bgHeight);
			ResetReceiptPosition(bgHeight);

			ReceiptBase.gameObject.SetActive(pms.isReceipt);
		}
		
		private void OnImage() {
			Params pms = (Params)ParamBuffer;
			if ((pms.imageDownloadPath != null) 
				&& (!string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.Url(pms.imageDownloadPath)))
				&& (!string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.FilePath(pms.imageDownloadPath)))
			) {
				SoundFx.Play(AssetControl.SOUND_SELECT);
				
				UriExecuteControl.OpenUri(pms.imageURI, delegate(UriExecuteControl.URI_RESULT result) {
					Show(); // show
				});
			}
		}
		
		private void OnReceipt()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Params pms = (Params)ParamBuffer;
			
			DateTime date = TimeControl.CurrentTime;
			
			// A claim is attempted only while TimeControl's current time is before expiredTime.
			if (date < pms.expiredTime) {
				
				// 인벤토리 풀 체크	
				if(pms.isInvenFullExcept)
				{
					Receipt_Except_InvenFull();
				}
				else{
					Hide();
					
					LoadingIndicator.Active();

					// 보상받기 요청한다~!!
					MessageControl.TakeAttachment(pms.isInvenFullMsg, pms.objectID, 
						delegate(MessageControl.TAKE_ATTACHMENT_RESULT result, List<ProvideControl.Data> list) {
							
						LoadingIndicator.Complete();

						// A failed claim shows the popup again with its claim row as it was.
						if (result != MessageControl.TAKE_ATTACHMENT_RESULT.Ok) {
							Show();
							return;
						}

						// 통과
						ProvideControl.Clear();
						ProvideControl.AddRewards(list);


						string title = LocaleControl.GetString(70601001);
						string msg = LocaleControl.GetString(70602001);
						string btnOk = LocaleControl.GetString(70604001);
						
						ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, msg, btnOk));
						
						ProvideControl.Open(delegate() {
							// 다 보였으니 완료처리를 해준다~!!
							ReceiptComplete();
						});
					});
				}
			}
			else {
				// An expired message also ends in ReceiptComplete, so its claim row is greyed out
				// like a claimed one.
				Hide();
				
				Params p = new Params();
				p.icon = LocaleControl.GetString(70301001);
				p.title = LocaleControl.GetString(70302001);
				p.message = LocaleControl.GetString(70303001);
				p.btnOkText = LocaleControl.GetString(70304001);
				Popup.Open("Popup_Notice_1Btn", p, delegate(Popup pop, Popup.Result btn) {
					// show
					ReceiptComplete();
				});
			}
		}
		
		/// <summary>
		/// This path sends no request and ends in FullReceiptComplete, which only reshows the
		/// popup, so the claim row stays active for a later try.
		/// </summary>
		private void Receipt_Except_InvenFull()
		{
			Hide();
			
			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(100601001);
			p.title = LocaleControl.GetString(100602001);
			p.message = LocaleControl.GetString(100603001);
			p.btnOkText = LocaleControl.GetString(100604001);
			
			p.texture = InventoryControl.InvenFullTexture;
			p.textureMakePixelPerfect = true;

			Popup.Open("Popup_Card_Full", p, delegate(Popup pop2, Popup.Result btn2) {
				// 인벤토리 풀은 처리 안해준다.
				FullReceiptComplete ();
			});
		}
		
		private void FullReceiptComplete()
		{
			Show();
		}
		
		/// <summary>
		/// Disabling the collider stops further taps on the claim row, and the grey color marks it
		/// as done.
		/// </summary>
		private void ReceiptComplete() {		
			ReceiptBaseBoxCollider.enabled = false;
			ReceiptIcon.sprite.color = new Color32(90, 90, 90, 255);
			ReceiptLabel.color = new Color32(90, 90, 90, 255);
			
			Show();
		}
	}
}
