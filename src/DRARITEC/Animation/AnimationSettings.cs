/*
 * Persists animation event settings as XML. AnimationXMLSerializer writes and reads any
 * XmlSerializer-compatible class as path/filename.xml on disk, or reads it from a Resources text
 * asset. RestoreSettings loads a CharacterAnimationControllerXmlProxy named after a controller and
 * rebuilds that controller's event list from it. The proxy classes copy sound and composite FX
 * event fields into XML attributes and back, rebinding targets to the controller's transform on
 * load. AnimationStateInfo converts between normalized time and frame numbers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Unity;
using DRARITEC.Unity.Extensions;

namespace DRARITEC.Animation
{
	public class AnimationStateInfo 
	{
		public string Name { get; set; }
		public int FrameCount { get; set; }
		
		/// <summary>
		/// Multiplies then truncates toward zero: with 30 frames, 0.5 gives 15 and 0.99 gives 29.
		/// </summary>
		public int NTimeToFrame(float time)
		{
			return (int) (FrameCount * time);
		}
		
		/// <summary>
		/// Inverse of NTimeToFrame: frame 15 of 30 gives 0.5; a FrameCount of zero yields infinity
		/// or NaN rather than an exception.
		/// </summary>
		public float FrameToNTime(int frame)
		{
			return frame / (float) FrameCount;
		}
	}
	
	public class AnimationXMLSerializer {
		/// <summary>
		/// Must start with "/Resources/", because LoadFromResources drops that prefix by length.
		/// </summary>
		private const string PathToControllerBackups = "/Resources/SavedSettings/CharControllers";
		private const string XmlPostfix = ".xml";
		
		public static void SaveFile<T>(string path, string filename, T obj) 
			where T: class
		{
			// For path "Assets/Data" and filename "Bear" this is "Assets/Data/Bear.xml".
			string fullPath = path + "/" + filename + XmlPostfix;
			
			if (!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			
			// FileMode.Create truncates any existing file before writing.
			using (var writer = new FileStream(fullPath, FileMode.Create)) {
				// CloseOutput is false, so the XmlWriter leaves the stream open and the outer
				// using closes it.
				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings {
					CloseOutput = false,
		            Encoding = Encoding.UTF8,
		            OmitXmlDeclaration = false,
		            Indent = true
				};
				using (XmlWriter xmlWriter = XmlWriter.Create(writer, xmlWriterSettings)) {
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
					XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
		            // An empty prefix and namespace stop the serializer adding xsi and xsd
		            // declarations to the root element.
		            ns.Add(string.Empty, string.Empty);
					xmlSerializer.Serialize(xmlWriter, obj, ns);
					writer.Flush();
				}
			}
		}
		
		public static T LoadFile<T>(string path, string filename)
			where T: class, new() {			
			string fullPath = path + "/" + filename + XmlPostfix;
			if (!Directory.Exists(path) || !File.Exists(fullPath)) {
				// A missing directory or file gives null plus a warning instead of an exception.
				Debug.LogWarning(string.Format("Couldn't find file \"{0}\" at \"{1}\"!", filename + XmlPostfix, path));
				return null;
			}
			T result;
			using (var fileStream = new FileStream(fullPath, FileMode.Open)) {
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
	            ns.Add(string.Empty, string.Empty);
				result = (T) xmlSerializer.Deserialize(fileStream);
				fileStream.Flush();
				fileStream.Close();
			}
			return result;
		}
		
		public static T LoadFromResources<T>(string path, string filename)
			where T: class {	
			
			// Drops the first 11 characters without checking them:
			// "/Resources/SavedSettings/CharControllers" and "Bear" become
			// "SavedSettings/CharControllers/Bear". Resources.Load takes no extension, so Bear.xml
			// is found by name. A path shorter than the prefix throws.
			string fullPath = path.Substring("/Resources/".Length) + "/" + filename;
			var asset = Resources.Load(fullPath, typeof(TextAsset)) as TextAsset;
			if( asset == null )
			{
				Debug.LogWarning(string.Format("Couldn't find file \"{0}\" at \"{1}\"!", filename, fullPath + XmlPostfix));
				
				return null;
			}
				
			T result;
			using (TextReader assetStream = new StringReader(asset.text)) {
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
	            ns.Add(string.Empty, string.Empty);
				result = (T) xmlSerializer.Deserialize(assetStream);
			}
			return result;
		}
		
		public static void BackupSettings<T>(T obj, string name = null)
			where T: class, new() {
		}
		
		/// <summary>
		/// Acts only when T is exactly BaseAnimationController; any other type, subclasses
		/// included, does nothing.
		/// </summary>
		public static void RestoreSettings<T>(T obj, string name = null)
			where T: class, new() {
			if (typeof(T) == typeof(BaseAnimationController)) {
				
                // The cast through object is needed because a generic T cannot be cast straight to
                // a class type.
                BaseAnimationController controller = (BaseAnimationController) (object) obj;
            
				// An explicit name overrides the one taken from the controller's game object.
				string charName = name ?? controller.gameObject.GetPrefabName();
				
				var xmlSettingsProxy = LoadFromResources<CharacterAnimationControllerXmlProxy>(PathToControllerBackups, charName);
				if (xmlSettingsProxy != null) {
					xmlSettingsProxy.LoadSettings(ref controller);
				} else {
					Debug.LogWarning(string.Format("Couldn't restore settings for \"{0}\" of type \"{1}\"", charName, typeof(T)));
				}
			}
		}
	}
	#region CharacterAnimationControllerXmlProxy
	/// <summary>
	/// Root of the backup XML: a Name attribute plus AudioEvents and CompositeFXEvents element
	/// lists.
	/// </summary>
	public class CharacterAnimationControllerXmlProxy
	{
		[XmlAttribute("Name")]
		public string Name;
		[XmlArray("AudioEvents")]
		public List<AudioEventProxy> AudioEvents = new List<AudioEventProxy>();
		[XmlArray("CompositeFXEvents")]
		public List<CompositeFXProxy> CompositeFXEvents = new List<CompositeFXProxy>();
		
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to deserialize.
		/// </summary>
		public CharacterAnimationControllerXmlProxy() { }
		
		/// <summary>
		/// Only SoundAnimationEvent and CompositeFXEvent entries are copied; other event types are
		/// not backed up.
		/// </summary>
		public CharacterAnimationControllerXmlProxy(string name, BaseAnimationController controller) {
			Name = name;
			
			AddAudioEvents(controller.AnimationEvents.OfType<SoundAnimationEvent>());
			AddCompositeFxEvents(controller.AnimationEvents.OfType<CompositeFXEvent>());
			
			Debug.Log(string.Format("Made a backup for \"{0}\".", controller.name));
		}
        
        /// <summary>
        /// Replaces the whole list, so events missing from the XML are dropped; audio events come
        /// first, then composite FX, whatever their earlier order.
        /// </summary>
        public void LoadSettings(ref BaseAnimationController controller) {
			// clear all events on destination object
			controller.AnimationEvents = new List<IAnimationEvent>();
			
			// restoring other events
			foreach (var ae in AudioEvents) {
				var tmpEvent = new SoundAnimationEvent();
				// The restored sound event targets the controller's own game object.
				ae.LoadSettings(ref tmpEvent, controller.transform);
				controller.AnimationEvents.Add(tmpEvent);
			}
			foreach (var fxe in CompositeFXEvents) {
				var tmpEvent = new CompositeFXEvent();
				fxe.LoadSettings(ref tmpEvent, controller.transform);
				controller.AnimationEvents.Add(tmpEvent);
			}
			
			Debug.Log(string.Format("Restored events count: {0} audio, {1} composite fx", AudioEvents.Count, CompositeFXEvents.Count));
			Debug.Log(string.Format("\"{0}\" restored from backup.", controller.name));
        }
		
		private void AddAudioEvents(IEnumerable<SoundAnimationEvent> events) {
			foreach (var e in events) {
				AudioEvents.Add(new AudioEventProxy(e));
			}
		}
		
		private void AddCompositeFxEvents(IEnumerable<CompositeFXEvent> events) {
			foreach (var e in events) {
				CompositeFXEvents.Add(new CompositeFXProxy(e));
			}
		}
	}
	#endregion
	
	#region AudioEventProxy
	[XmlType("AudioEvent")]
	public class AudioEventProxy
	{
		[XmlAttribute("AnimationName")]
		public string AnimName;
		[XmlAttribute("TimeToPlay")]
		public float TimeToPlay;
		/// <summary>
		/// If the attribute is absent from the XML, the field keeps this -1 because deserialization
		/// starts from the default constructor.
		/// </summary>
		[XmlAttribute("TimeToStop")]
		public float TimeToStop = -1;
		[XmlAttribute("Sound")]
		public Sound Sound;
		
		public AudioEventProxy() { }
		
		public AudioEventProxy(SoundAnimationEvent parent) {
			AnimName = parent.AnimationName;
			TimeToPlay = parent.TimeToPlay;
			TimeToStop = parent.TimeToStop;
			Sound = parent.Sound;
		}
        
        public void LoadSettings(ref SoundAnimationEvent target, Transform controllerTransform) {
			target.AnimationName = AnimName;
			target.TimeToPlay = TimeToPlay;
			target.TimeToStop = TimeToStop;
			target.Sound = Sound;
			target.TargetGameObject = controllerTransform.gameObject;
        }
	}
	#endregion
	
	#region CompositeFXProxy
	[XmlType("CompositeFX")]
	public class CompositeFXProxy
	{
		[XmlAttribute("AnimationName")]
		public string AnimName;
		[XmlAttribute("TimeToPlay")]
		public float TimeToPlay;
		[XmlAttribute("TimeToStop")]
		public float TimeToStop;
		[XmlAttribute("FXName")]
		public string FXName;
		/// <summary>
		/// XmlSerializer writes a string array attribute as one space-separated value, so names
		/// must contain no spaces to load back as the same list.
		/// </summary>
		[XmlAttribute("MountPoints")]
		public string[] MountPoints;
		
		public CompositeFXProxy() { }
		
		public CompositeFXProxy(CompositeFXEvent parent) {
			AnimName = parent.AnimationName;
			TimeToPlay = parent.TimeToPlay;
			TimeToStop = parent.TimeToStop;
			FXName = parent.FXName;
			// Slot 0 holds the event's main mount point; the count comes from the event's
			// FXContainer, or 1 without one.
			MountPoints = new string[parent.MountPointsCount];
			for (int i = 0; i < parent.MountPointsCount; i++) {
				MountPoints[i] = parent.GetMountPoint(i).name;
			}
		}
	
        public void LoadSettings(ref CompositeFXEvent target, Transform controllerTransform) {
			target.AnimationName = AnimName;
			target.TimeToPlay = TimeToPlay;
			target.TimeToStop = TimeToStop;
			target.FXName = FXName;
			// FXContainer and FXName are set before the mount points because SetMountPoint sizes
			// its array from the container's count for that name.
			target.FXContainer = controllerTransform.GetComponentInChildren<FXContainer>();
			int counter = 0;
			foreach (var mpName in MountPoints) {
				// Each name is looked up under the controller's game object; the first goes to the
				// main mount point, later ones by position.
				target.SetMountPoint(counter++, controllerTransform.gameObject.FindChildRecoursively(mpName));
			}
        }
	}
	#endregion
}
