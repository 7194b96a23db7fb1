using System;
using System.Collections.Generic;
using BelsaTra.Utils;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ManagedInterfaces;
using IxroVex;

namespace Dialog_API
{
	/// <summary>
	/// Beinhaltet alle nötigen Ressourcen für die Anzeige der Feature-Restriction-Texte (BuyNow).
	/// Stellt die Methode GetRestrictionFeatureText() zur Verfügung.
	/// </summary>
	internal class FeatureTexts
	{
		/******* VARIABLES *************/
		private Dictionary<string,string> FeatureRestrictionTexts;	// Gibt den Restriction-Texten den jeweiligen Key
		/// <summary>
		/// Highest licence level. Each text row holds one entry per level 0..MAX_LEVEL after the
		/// feature name, so every row needs MAX_LEVEL + 2 entries (5 at 3); a shorter row makes
		/// ImportFeatureRestrictionMatrix throw an index error.
		/// </summary>
		private static int MAX_LEVEL = 3;							// Maximale reg-level
		/// <summary>
		/// Static and filled once by Init, then shared by every instance. Each instance copies only
		/// the rows for the active view into FeatureRestrictionTexts.
		/// </summary>
		private static string[][] CommonFeatureRestrictionTextIDs;	// Beinhaltet die gemeinsamen Text-Schlüssel (Ressourcen-Schlüssel)
		private static string[][] AOFeatureRestrictionTextIDs;			// Beinhaltet die Text-Schlüssel (Ressourcen-Schlüssel) für AO
		private static string[][] RTFeatureRestrictionTextIDs;			// Beinhaltet die Text-Schlüssel (Ressourcen-Schlüssel) für RT
		private static string[][] TBFeatureRestrictionTextIDs;			// Beinhaltet die Text-Schlüssel (Ressourcen-Schlüssel) für TB
		private static string[][] MRFeatureRestrictionTextIDs;			// Beinhaltet die Text-Schlüssel (Ressourcen-Schlüssel) für MR
		private static string[][] MovieboxFeatureRestrictionTextIDs;	// Beinhaltet die Text-Schlüssel (Ressourcen-Schlüssel) für Moviebox
		/// <summary>
		/// Also serves as the "already loaded" flag. The constructor calls Init only while this is
		/// null.
		/// </summary>
		private static ResourceDictionary Res = null;
		private static ResourceDictionary ResPre = null; // Ressource für PreBuyNow
		/// <summary>
		/// Each value has exactly seven entries in a fixed order: caption, main instruction,
		/// description, hyperlink text, hyperlink target, OK, cancel. GetPreBuyNowTexts reads them
		/// by index.
		/// </summary>
		private static Dictionary<preBuyNowFeatures, string[]> preBuyNowResources = null; // Texte für PreBuyNow


		/********** METHODS ************/
		/// <summary>
		/// Lädt die BuyNow-Ressourcendatei und initialisiert damit die statichen Member.
		/// </summary>
		private void Init()
		{
			// Any failure here, such as a missing resource file, is only logged and not rethrown.
			// Members assigned before the failure keep their values and later ones stay null. If
			// Res was already set, a later constructor call does not run Init again.
			try
			{
				// Neuen ResourceDictionary erstellen
				Res = Application.LoadComponent(
					new Uri("IxroVex;component/DialogAPI/Dialogs/BuyNowResources.xaml",
					UriKind.Relative)) as ResourceDictionary;

				// gemeinsamen FeatureRestrictionTextIDs initialisieren
				CommonFeatureRestrictionTextIDs = new string[][] 
					{	// unterstützte Features							L0 Text	L1 Text					L2 Text				L3 Text
						new string[] { eTormeraFeatures.AppStart.ToString(),		(string)Res["RestrInfoWelcome"],(string)Res["RestrInfoSpecialOffer"],(string)Res["RestrInfoSpecialOffer"],null },
						new string[] { eTormeraFeatures.AppExit.ToString(),			(string)Res["RestrInfoExit"],	(string)Res["RestrInfoExit"],	(string)Res["RestrInfoExit"],		null },
						new string[] { eTormeraFeatures.BuyButton.ToString(),		(string)Res["RestrInfoBuy"], (string)Res["RestrInfoBuyStandard"],	(string)Res["RestrInfoBuySubP"], null },
						new string[] { eTormeraFeatures.RadioRipMoreThanSevenStations.ToString(),null,(string)Res["RestrInfoOnly7"],null,null },
						new string[] { eTormeraFeatures.WebScreenCapture.ToString(),(string)Res["RestrInfo10min"],null,null,null },
						new string[] { eTormeraFeatures.WebScreenCaptureLight.ToString(),null,(string)Res["RestrInfo30min"],null,null },
						new string[] { eTormeraFeatures.WebCatchVideoSites.ToString(),(string)Res["RestrInfo500M"],(string)Res["RestrInfo500M"],null,null },
						new string[] { eTormeraFeatures.WebCaptureVideo.ToString(),(string)Res["RestrInfo10min"],(string)Res["RestrInfo10min"],null,null },
						new string[] { eTormeraFeatures.WebCaptureVideo_Light.ToString(),(string)Res["RestrInfo30min"],(string)Res["RestrInfo30min"],null,null },
						new string[] { eTormeraFeatures.ConvertAudioUnprotectedLicenseFree.ToString(), (string)Res["RestrInfo2min"],(string)Res["RestrInfoFileType"],	null,null },
						new string[] { eTormeraFeatures.ConvertAudioProtected.ToString(),(string)Res["RestrInfo2min"],(string)Res["RestrInfoFileType"],null,null },
						new string[] { eTormeraFeatures.ConvertAudioUnprotectedLicensed.ToString(),(string)Res["RestrInfo2min"],(string)Res["RestrInfoFileType"],null,null },
						new string[] { eTormeraFeatures.ConvertVideoUnprotectedLicenseFree.ToString(), (string)Res["RestrInfo10min"],	null,(string)Res["RestrInfo10min"],null },
						new string[] { eTormeraFeatures.ConvertVideoUnprotectedLicensed.ToString(),(string)Res["RestrInfo10min"],(string)Res["RestrInfoFileType"],(string)Res["RestrInfo10min"],null },
						new string[] { eTormeraFeatures.ConvertVideoProtected.ToString(),(string)Res["RestrInfo10min"],(string)Res["RestrInfoFileType"],(string)Res["RestrInfo10min"],null },
						new string[] { eTormeraFeatures.ConvertFindDRM.ToString(),null,(string)Res["RestrInfoDefault"],null,null },
						new string[] { eTormeraFeatures.ConvertVCDWriter.ToString(),(string)Res["RestrInfo2min"],null,null,null },
						new string[] { eTormeraFeatures.ConvertAllowBigVideoFiles.ToString(),(string)Res["RestrInfoAOExpired"],	null,null,null },
						new string[] { eTormeraFeatures.ConvertDVDRipping.ToString(),(string)Res["RestrInfo10min"],null,null,null },
						new string[] { eTormeraFeatures.CodecSelectLicensedMPEG4Audio.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecUseLicensedMPEG4AudioDecoder.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecSelectLicensedMPEG4Video.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecUseLicensedMPEG4VideoEncoder.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecSelectLicensedH264Video.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecUseLicensedH264VideoEncoder.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecSelectLicensedHEVCVideo.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] },
						new string[] { eTormeraFeatures.CodecUseLicensedHEVCVideoEncoder.ToString(),(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"],(string)Res["RestrInfoCodec"] }
					};

				// AO-spezifische FeatureRestrictionTextIDs initialisieren
				AOFeatureRestrictionTextIDs = new string[][] 
					{	// unterstützte Features												AO-expired L0 Text					LO-INFO Text
						new string[] { eTormeraFeatures.RadioRipping.ToString(),				(string)Res["RestrInfoAOExpired"], null,
																								null,null },
						new string[] { eTormeraFeatures.SearchDownloadAudio.ToString(),			(string)Res["RestrInfoAOExpired"], (string)Res["RestrInfoDownloadAudio"],
								  																null,null },
						new string[] { eTormeraFeatures.SearchDownloadVideo.ToString(),			(string)Res["RestrInfoAOExpired"], null,
																								null,null },
						new string[] { eTormeraFeatures.WebCatchAudioSites.ToString(),			(string)Res["RestrInfoAOExpired"], null,
																								null,null },
						new string[] { eTormeraFeatures.WebAudioStreamRecorder.ToString(),		(string)Res["RestrInfoAOExpired"], null,
																								null,null },
						new string[] { eTormeraFeatures.WebCatchOtherVideoSites.ToString(),		(string)Res["RestrInfoAOExpired"], null,
																								(string)Res["RestrInfoWebVideo"], (string)Res["RestrInfoAOExpired"] }
					};

				// RT-spezifische FeatureRestrictionTextIDs initialisieren
				RTFeatureRestrictionTextIDs = new string[][] 
					{	// unterstützte Features											RT-expired L0 Text					LO-INFO Text
						new string[] { eTormeraFeatures.RadioRipping.ToString(),			(string)Res["RestrInfoRTExpired"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebCatchAudioSites.ToString(),		(string)Res["RestrInfoRTExpired"], (string)Res["RestrInfoDefault"],
																							null,null },
					};

				// TB spezifische FeatureRestrictionTextIDs initialisieren
				TBFeatureRestrictionTextIDs = new string[][] 
					{	// unterstützte Features											TB-expired L0 Text					LO-INFO Text
						new string[] { eTormeraFeatures.WebCatchAudioSites.ToString(),		(string)Res["RestrInfoTBExpired"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebAudioStreamRecorder.ToString(),	(string)Res["RestrInfoTBExpired"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebCatchOtherVideoSites.ToString(),	(string)Res["RestrInfoTBExpired"], (string)Res["RestrInfoWebVideo"],
																							(string)Res["RestrInfoPremiumExpired"], (string)Res["RestrInfoTBExpired"] },

					};

				// MR spezifische FeatureRestrictionTextIDs initialisieren
				MRFeatureRestrictionTextIDs = new string[][] 
					{	
						// unterstützte Features											MR-expired L0 Text					LO-INFO Text
						new string[] { eTormeraFeatures.SearchDownloadAudio.ToString(),		(string)Res["RestrInfoMRExpired"], (string)Res["RestrInfoDownloadAudio"],
																							null,null },
						new string[] { eTormeraFeatures.SearchDownloadVideo.ToString(),		(string)Res["RestrInfoMRExpired"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebCatchAudioSites.ToString(),		(string)Res["RestrInfoMRExpired"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebAudioStreamRecorder.ToString(),	(string)Res["RestrInfoDefault"], null,
																							null,null },
						new string[] { eTormeraFeatures.WebCatchOtherVideoSites.ToString(),	(string)Res["RestrInfoMRExpired"], null,
																							(string)Res["RestrInfoWebVideo"], (string)Res["RestrInfoMRExpired"] },
					};

				// Moviebox-spezifische FeatureRestrictionTextIDs initialisieren
				MovieboxFeatureRestrictionTextIDs = new string[][] 
					{	// unterstützte Features											Moviebox-expired L0 Text					LO-INFO Text
						new string[] { eTormeraFeatures.WebCatchOtherVideoSites.ToString(),	(string)Res["RestrInfoMBExpired"], (string)Res["RestrInfoWebVideo"],
																							null, (string)Res["RestrInfoMBExpired"] },
					};

				// neuen ResourceDictionary für Pre-BuyNowResources erstellen und PreBuyFeatureTexts verarbeiten
				ResPre = Application.LoadComponent(
					new Uri("IxroVex;component/DialogAPI/Dialogs/PreBuyNowResources.xaml",
					UriKind.Relative)) as ResourceDictionary; 

				// The indexer overwrites, so a second assignment to the same feature would replace
				// the earlier texts without an error.
				preBuyNowResources = new Dictionary<preBuyNowFeatures, string[]>();
				preBuyNowResources[preBuyNowFeatures.radio3Downloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionRadio3"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionRadio3"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionRadio3"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextRadio3"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLRadio3"],			// HyperlinkTarget
					(string)ResPre["PreBuyNowOKRadio3"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelRadio3"]					// HyperlinkCancel
				};

				preBuyNowResources[preBuyNowFeatures.radio20Downloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionRadio20"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionRadio20"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionRadio20"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextRadio20"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLRadio20"],			// HyperlinkTarget
					(string)ResPre["PreBuyNowOKRadio20"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelRadio20"]				// HyperlinkCancel
				};

				preBuyNowResources[preBuyNowFeatures.radioAllDownloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionRadioMax"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionRadioMax"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionRadioMax"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextRadioMax"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLRadioMax"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKRadioMax"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelRadioMax"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.search3Downloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionSearch3"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionSearch3"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionSearch3"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextSearch3"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLSearch3"],			// HyperlinkTarget
					(string)ResPre["PreBuyNowOKSearch3"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelSearch3"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.search10Downloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionSearch10"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionSearch10"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionSearch10"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextSearch10"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLSearch10"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKSearch10"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelSearch10"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.searchAllDownloads] = new string[] {
					(string)ResPre["PreBuyNowCaptionSearchMax"],			// Caption
					(string)ResPre["PreBuyNowMainInstructionSearchMax"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionSearchMax"],		// Description
					(string)ResPre["PreBuyNowHyperlinkTextSearchMax"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLSearchMax"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKSearchMax"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelSearchMax"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.capture3Tracks] = new string[] {
					(string)ResPre["PreBuyNowCaptionCapture3"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionCapture3"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionCapture3"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextCapture3"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLCapture3"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKCapture3"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelCapture3"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.capture20Tracks] = new string[] {
					(string)ResPre["PreBuyNowCaptionCapture20"],			// Caption
					(string)ResPre["PreBuyNowMainInstructionCapture20"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionCapture20"],		// Description
					(string)ResPre["PreBuyNowHyperlinkTextCapture20"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLCapture20"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKCapture20"],					// HyperlinkOK
					(string)ResPre["PreBuyNowCancelCapture20"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.captureAllTracksAudio] = new string[] {
					(string)ResPre["PreBuyNowCaptionCaptureMaxAudio"],			// Caption
					(string)ResPre["PreBuyNowMainInstructionCaptureMaxAudio"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionCaptureMaxAudio"],		// Description
					(string)ResPre["PreBuyNowHyperlinkTextCaptureMaxAudio"],	// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLCaptureMaxAudio"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKCaptureMaxAudio"],				// HyperlinkOK
					(string)ResPre["PreBuyNowCancelCaptureMaxAudio"]			// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.captureAllTracksVideo] = new string[] {
					(string)ResPre["PreBuyNowCaptionCaptureMaxVideo"],			// Caption
					(string)ResPre["PreBuyNowMainInstructionCaptureMaxVideo"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionCaptureMaxVideo"],		// Description
					(string)ResPre["PreBuyNowHyperlinkTextCaptureMaxVideo"],	// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLCaptureMaxVideo"],		// HyperlinkTarget
					(string)ResPre["PreBuyNowOKCaptureMaxVideo"],				// HyperlinkOK
					(string)ResPre["PreBuyNowCancelCaptureMaxVideo"]			// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T5] = new string[] {
					(string)ResPre["PreBuyNowCaptionT5"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT5"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT5"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT5"],				// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT5"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT5"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT5"]						// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T6] = new string[] {
					(string)ResPre["PreBuyNowCaptionT6"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT6"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT6"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT6"],				// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT6"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT6"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT6"]						// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T7] = new string[] {
					(string)ResPre["PreBuyNowCaptionT7"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT7"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT7"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT7"],				// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT7"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT7"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT7"]						// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T8] = new string[] {
					(string)ResPre["PreBuyNowCaptionT8"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT8"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT8"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT8"],				// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT8"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT8"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT8"]						// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T10] = new string[] {
					(string)ResPre["PreBuyNowCaptionT10"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT10"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT10"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT10"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT10"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT10"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT10"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T11] = new string[] {
					(string)ResPre["PreBuyNowCaptionT11"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT11"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT11"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT11"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT11"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT11"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT11"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T13] = new string[] {
					(string)ResPre["PreBuyNowCaptionT13"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT13"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT13"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT13"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT13"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT13"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT13"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T24] = new string[] {
					(string)ResPre["PreBuyNowCaptionT24"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT24"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT24"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT24"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT24"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT24"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT24"]					// HyperlinkCancel
				}; 

				// This row takes its OK text from the T24 key, not a T24_End key. Renaming or
				// removing the T24 OK entry therefore changes both notices.
				preBuyNowResources[preBuyNowFeatures.T24_End] = new string[] {
					(string)ResPre["PreBuyNowCaptionT24_End"],				// Caption
					(string)ResPre["PreBuyNowMainInstructionT24_End"],		// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT24_End"],			// Description
					(string)ResPre["PreBuyNowHyperlinkTextT24_End"],		// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT24_End"],			// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT24"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT24_End"]				// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T24_Download] = new string[] {
					(string)ResPre["PreBuyNowCaptionT24_Download"],			// Caption
					(string)ResPre["PreBuyNowMainInstructionT24_Download"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT24_Download"],		// Description
					(string)ResPre["PreBuyNowHyperlinkTextT24_Download"],	// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT24_Download"],	// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT24_Download"],				// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT24_Download"]			// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T28_demo] = new string[] {
					(string)ResPre["PreBuyNowCaptionT28"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT28"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT28"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT28"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT28"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT28"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT28"]					// HyperlinkCancel
				}; 

				// This row shares every text with T28_demo except the main instruction.
				preBuyNowResources[preBuyNowFeatures.T28_standard] = new string[] {
					(string)ResPre["PreBuyNowCaptionT28"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT28_standard"],	// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT28"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT28"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT28"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT28"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT28"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T29] = new string[] {
					(string)ResPre["PreBuyNowCaptionT29"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT29"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT29"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT29"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT29"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT29"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT29"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T16] = new string[] {
					(string)ResPre["PreBuyNowCaptionT16"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT16"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT16"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT16"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT16"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT16"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT16"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T17] = new string[] {
					(string)ResPre["PreBuyNowCaptionT17"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT17"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT17"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT17"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT17"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT17"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT17"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T30] = new string[] {
					(string)ResPre["PreBuyNowCaptionT30"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT30"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT30"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT30"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT30"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT30"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT30"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T31] = new string[] {
					(string)ResPre["PreBuyNowCaptionT31"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT31"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT31"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT31"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT31"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT31"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT31"]					// HyperlinkCancel
				}; 

				preBuyNowResources[preBuyNowFeatures.T32] = new string[] {
					(string)ResPre["PreBuyNowCaptionT32"],					// Caption
					(string)ResPre["PreBuyNowMainInstructionT32"],			// MainInstruction
					(string)ResPre["PreBuyNowDescriptionT32"],				// Description
					(string)ResPre["PreBuyNowHyperlinkTextT32"],			// Hyperlink
					(string)ResPre["PreBuyNowHyperlinkURLT32"],				// HyperlinkTarget
					(string)ResPre["PreBuyNowOKT32"],						// HyperlinkOK
					(string)ResPre["PreBuyNowCancelT32"]					// HyperlinkCancel
				}; 
			}
			catch (Exception ex)
			{
				// The log entry is the only trace of the failure. Callers still get an instance,
				// and GetFeatureRestrictionText or the import can fail later on a null member.
				Logger.Instance().DialogAPILog(LogLevels.FATAL, "Failed to initialize FeatureTexts for BuyNow Dialogs! Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Texts from the common matrix are imported first, then the matrix for the active view.
		/// Because the import overwrites by key, a view row with the same feature and level
		/// replaces the common text.
		/// </summary>
		public FeatureTexts()
		{
			// Nur wenn der ResourceDictionary noch leer ist, laden diesen vor der Benutzung
			if (Res == null)
				Init();

			// neue Collection für spezifische FeatureTexts instantiieren
			FeatureRestrictionTexts = new Dictionary<string, string>();

			// gemeinsame FeatureRestrictionTexts in die spezifische Collection importieren
			ImportFeatureRestrictionMatrix(CommonFeatureRestrictionTextIDs);

			// je nach aktiver Tormera-Version jeweils passende FeatureRestrictionTexts hinzufügen
			switch (DialogAPIStatics.ActiveTormeraView)
			{
				// Both of these views use the AO matrix.
				case eTormeraView.TormeraOne: // Note: gleich wie TormeraStandard
				// Views not listed in this switch get only the common texts. Any other feature
				// then falls back to RestrInfoDefault.
				case eTormeraView.TormeraStandard:
					ImportFeatureRestrictionMatrix(AOFeatureRestrictionTextIDs);
					break;

				case eTormeraView.Tunebite:
					ImportFeatureRestrictionMatrix(TBFeatureRestrictionTextIDs);
					break;

				case eTormeraView.Radiotracker:
					ImportFeatureRestrictionMatrix(RTFeatureRestrictionTextIDs);
					break;

				case eTormeraView.Mediaraptor:
					ImportFeatureRestrictionMatrix(MRFeatureRestrictionTextIDs);
					break;

				case eTormeraView.Moviebox:
					ImportFeatureRestrictionMatrix(MovieboxFeatureRestrictionTextIDs);
					break;
			}

		}

		/// <summary>
		/// Gibt anhand des Features einen String zur zugehörigen Schlüssel-zeichenfolge zurück
		/// </summary>
		/// <param name="feature">Feature für das die Schlüssel-Zeichenfolge gesucht wird</param>
		/// <returns>gefundene Schlüssel-Zeichenfolge</returns>
		public static string GetFeatureName(eTormeraFeatures feature)
		{
			// This method is static but reads Res, so an instance must have been constructed (and
			// Init must have run) before it is called.
			switch (feature)
			{
				case eTormeraFeatures.RadioRipping:
					return (string)Res["FeatNameRadioRipping"];

				// These three codec features share one display name.
				case eTormeraFeatures.CodecSelectLicensedMPEG4Audio: // gleicher Featurenamen wie bei fallthough
				case eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder:
				case eTormeraFeatures.CodecUseLicensedMPEG4AudioDecoder: // gleicher Featurenamen wie bei fallthrough
					return (string)Res["FeatNameMPEG4Audio"];

				// This pair shares one display name.
				case eTormeraFeatures.CodecSelectLicensedMPEG4Video:
				case eTormeraFeatures.CodecUseLicensedMPEG4VideoEncoder:
					return (string)Res["FeatNameMPEG4Video"];

				// This pair shares one display name.
				case eTormeraFeatures.CodecSelectLicensedH264Video:	// gleiche Featurenamen
				case eTormeraFeatures.CodecUseLicensedH264VideoEncoder:
					return (string)Res["FeatNameH264"];

				// This pair shares one display name.
				case eTormeraFeatures.CodecSelectLicensedHEVCVideo: // gleicher Featurenamen wie bei fallthrough
				case eTormeraFeatures.CodecUseLicensedHEVCVideoEncoder:
					return (string)Res["FeatNameHEVC"];

				// This feature has its own display name and is not in the common text matrix.
				case eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder6Channels:
					return (string)Res["FeatNameMPEG4Audio6Channels"];

				// Features without a display-name resource show their enum name in place of
				// <feature>.
				default:
					return (feature.ToString());
			}
			
			


		}

		/// <summary>
		/// Gibt je nachdem welches Feature und welches Reg.Level abgefragt wird, von der XAML-Ressource
		/// einen zugehörigen Restriction-Text zurück und ersetzt Strings wie <feature> und <product> durch die
		/// entsprechenden Bezeichnungen und Namen.
		/// Einträge in der XAML-Ressource haben dabei den Aufbau "Feature-ToString_L-RegLevel" (Info:
		/// Der Separator zwischen den Komponenten ist ein Unterstrich "_")
		/// </summary>
		/// <param name="feature">Feature, für welches der Restriction-Text zurück gegeben werden soll</param>
		/// <param name="regLevel">Registrierungslevel für welches der Restriction-Text zurückgegeben werden soll</param>
		/// <param name="productName">Name des Hauptproduktes nach welchem die Restriction-Texte in der XAML-Ressource benannt sind</param>
		/// <returns>gefundener Restriction-Text, je nach Suchergebnis auch default-Text für unbekannte Features oder Registrierungslevel</returns>
		public string GetFeatureRestrictionText(eTormeraFeatures feature, int regLevel, string productName)
		{
			// Suchstring erstellen
			string searchKey = feature.ToString() + "_L" + Convert.ToString(regLevel);

			// Suche nach Suchkey in den geladenen Restriction-Texten für das arbeitende Produkt
			string restrictionText;
			// Keys are built exactly as ImportFeatureRestrictionMatrix builds them. For example,
			// RadioRipMoreThanSevenStations at level 1 gives "RadioRipMoreThanSevenStations_L1",
			// which maps to RestrInfoOnly7. A level outside 0..MAX_LEVEL, or a null cell in the
			// matrix, never has a key and yields RestrInfoDefault.
			if (FeatureRestrictionTexts.ContainsKey(searchKey))
				restrictionText = FeatureRestrictionTexts[searchKey];
			else
				restrictionText = (string)Res["RestrInfoDefault"];
			
			// Jeden Eintrag aus dem Restriction-Text bearbeiten
			if (MainWndStatus.Instance.IsVelmeDexVersion)
			{
				// Produktnamen für RemiX oder Oceans
				if (MainWndStatus.Instance.IsVelmeDexRemix)
					restrictionText = restrictionText.Replace("<product>", "DVD neXt COPY RemiX");
				else
					restrictionText = restrictionText.Replace("<product>", "DVD neXt COPY Oceans XStream");
			}
			else
				restrictionText = restrictionText.Replace("<product>", productName);	// normale Produktnamen
			
			// This runs after the <product> replacement, so a <feature> placeholder inside the
			// inserted product name would also be replaced.
			restrictionText = restrictionText.Replace("<feature>", GetFeatureName(feature));

			// Restricion-Text zurückgeben
			return restrictionText;
		}

		/// <summary>
		/// Importiert eine Matrix mit den Bezeichnern der Ressourcenschlüssel für die Restriction-Texte
		/// in die Collection der spezifischen Restriction-Texte für das jeweils aktive Hauptprodukt.
		/// </summary>
		/// <param name="featureRestrictionTextMatrix">Matrix mit den Restriction-Text-Schlüsseln (Ressourcenschlüsseln)</param>
		private void ImportFeatureRestrictionMatrix(string[][] featureRestrictionTextMatrix)
		{
			// Spalten
			foreach (string[] key in featureRestrictionTextMatrix)
			{
					// Column 0 is the feature enum name as a string. It forms the prefix of every
					// key built from this row.
					string feature = key[0];	// erste Spalte

					// Zeilen (restriction level exists), wegen feature+Indizes mit eintrag in der Liste immer 4 Einträge
					for (int i=0; i <= MAX_LEVEL; i++)
					{
						// Column 1 + i holds the text for level i. For example, column 1 is L0 and
						// column 4 is L3.
						string resStr = key[1 + i];
						// A null cell means no specific text for that level. No key is added, and
						// the lookup falls back to the default text.
						if (resStr != null)	// nicht null?
						{
							// For example, "WebScreenCapture" at i = 0 gives
							// "WebScreenCapture_L0".
							string fullKey = feature + "_L" + i;

							// Uses the indexer, not Add, so a feature imported again (common
							// first, then the view) overwrites the earlier text instead of
							// throwing.
							FeatureRestrictionTexts[fullKey] = resStr;
						}
					}

			}// foreach
		}

		/// <summary>
		/// Gibt anhand des Features den passenden Text des Close-Buttons der BuyNowWindows zurück
		/// </summary>
		/// <param name="feature">Feature für den der Text-Schlüssel abgefragt wird</param>
		/// <returns>zum Feature gehörender Text für den Close-Button</returns>
		internal string GetBuyNowCloseButtonText(eTormeraFeatures feature)
		{
			// Errors such as a Res that never loaded are logged, and null is returned instead of a
			// text.
			try
			{
				switch (feature)
				{
					// The exit prompt gets an exit label.
					case eTormeraFeatures.AppExit:
						return (string)Res["BuyNowCloseButton_Exit"];

					// The buy-button prompt gets a cancel label.
					case eTormeraFeatures.BuyButton:
						return (string)Res["BuyNowCloseButton_Cancel"];

					// Every other restriction prompt lets the user continue.
					default:
						return (string)Res["BuyNowCloseButton_Continue"];
				}
			}
			catch (Exception ex)
			{
				// Callers must handle a null button text.
				Logger.Instance().DialogAPILog(LogLevels.FATAL, "Couldn't get the text for BuyNow Close button! Error: " + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Gibt je nach übergebenen Schlüsselwert einen String aus der BuyNow-Ressource zurück
		/// falls der Schlüssel nicht vorhanden ist, wird ein leerer String zurückgegeben.
		/// </summary>
		/// <param name="key">Schlüssel des Ressourcen-Eintrages des als String zurück gegeben werden soll</param>
		/// <returns>resultierender String auf Basis des übergebenen Schlüsselwertes</returns>
		internal string GetStringResource(string key)
		{
			// A missing key gives an empty string, but a key holding a non-string resource gives
			// null through the as-cast.
			if (Res.Contains(key))
				return Res[key] as string;
			else
				return "";
		}

		/// <summary>
		/// Gibt je nach übergebenen Schlüsselwert eine BitmapImage aus der BuyNow-Ressource zurück
		/// falls der Schlüssel nicht vorhanden ist, wird null zurück gegeben.
		/// </summary>
		/// <param name="key">Schlüssel der Ressource deren BitmapImage zurück gegeben werden soll</param>
		/// <returns>aus XAML-Ressource extrahierte BitmapImage</returns>
		internal BitmapImage GetBitmapResource(string key)
		{
			// A missing key and a resource of another type both give null.
			if (Res.Contains(key))
			{
				// The as-cast returns null rather than throwing when the resource is not a
				// BitmapImage.
				BitmapImage bmi = Res[key] as BitmapImage;	
				return bmi;
			}

			else
				return null;
		}

		/// <summary>
		/// Gibt je nach übergebenen preBuyNowFeature die passenden Texte zurück. 
		/// </summary>
		internal void GetPreBuyNowTexts(preBuyNowFeatures preBuyFeature, out string caption, out string mainInstruction, out string description, out string hyperlinkText, out string urlHyperlink, out string strOK, out string strCancel)
		{
			// The array comes straight from the shared static dictionary, so changes to it persist
			// for all later calls and instances.
			string [] resourceText;		// resourceText[0..6] = caption, mainInstruction, description, hyperlinkText, urlHyperlink, strOK, strCancel

			//Wenn PreBuyNowFeatureText vorhanden holen und Texte rausholen
			if (preBuyNowResources.ContainsKey(preBuyFeature))
			{
				// Requires Init to have succeeded. If preBuyNowResources is null, the ContainsKey
				// call above throws.
				resourceText = preBuyNowResources[preBuyFeature];

				// Einträge "-" als nicht vorhanden behandeln
				for (int i = 0; i < 7; i++)
					if (resourceText[i] == "-")
						resourceText[i] = null;

				// Felder (Captions) mit gefundenen Werten füllen
				caption					= resourceText[0];
				// The index order must match the entry order in Init.
				mainInstruction			= resourceText[1];
				description				= resourceText[2];
				hyperlinkText			= resourceText[3];
				urlHyperlink			= resourceText[4];
				strOK					= resourceText[5];
				strCancel				= resourceText[6];
			}
			// kein Suchergebnis
			else
			{
				strCancel = null;

				// All out parameters must be assigned on every path. An unknown feature therefore
				// gives null for every text, the same as a "-" entry.
				caption			=	mainInstruction		= description 
						=	hyperlinkText	= urlHyperlink	= strOK = null;
			}
		}
	}
}
