/*
 * Keeps a single persistent audio controller: Awake replaces any earlier instance, spawns the
 * MasterAudio and playlist prefabs, picks out the named buses, checks the configured playlist
 * names and restores saved sound and music volumes. Callers then play sounds by the names held in
 * the Inspector-set string fields, switch between menu, peace and war playlists, and attach click
 * or slider sound components to UI hierarchies. The two volume setters clamp to 0..1 and write
 * PlayerPrefs under two keys. VolumeUpdate can scale the ambient bus by a camera-selector value
 * once a second. OnDestroy removes the spawned audio objects, which would outlive it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class SoundsManager : MonoBehaviour
{
		#region instance
		/// <summary>
		/// Holds the most recently awakened manager; Awake destroys the previous holder's
		/// GameObject before taking its place.
		/// </summary>
		private static SoundsManager instance = null;

		/// <summary>
		/// Read by VolumeUpdate. When true, the ambient bus target is reduced by the camera
		/// selector's value; when false, it follows the sound volume alone. Awake sets it to true.
		/// </summary>
		public bool ScaleAmbitenByZoom{ get; set; }

		/// <summary>
		/// Holds the buses from the spawned MasterAudio whose names appear in SoundsBusNames,
		/// filled once in Awake. The same list instance is returned, so callers see and can change
		/// the stored list.
		/// </summary>
		public List<GroupBus> SoundsBus {
				get {
						return soundsBus;			
				}
		}

		public List<string>SoundsBusNames {
				get {
						return soundsBusNames;			
				}
		}

		public string GenericButtonClickSound {
				get {
						return genericButtonClickSound;			
				}
		}

		/// <summary>
		/// soundsBus is created at declaration and never reassigned in this class, so readiness in
		/// practice rests on the two instances that Awake spawns.
		/// </summary>
		public bool IsReady {
				get {
						return
						(MasterAudioInstance != null
						&& Playlist != null 
						&& SoundsBus != null);
				}
		}

		public bool debugLog;


		[Header("Master Audio Settings")]
		[SerializeField]
		private MasterAudio
				masterAudioPrefab;

		[SerializeField]
		private PlaylistController
				playlistPrefab;

		/// <summary>
		/// Holds the bus whose name equals uiAmbientBusName, found in Awake. It stays null when no
		/// bus matches, and then VolumeUpdate skips every pass.
		/// </summary>
		private GroupBus
				ambientBus;

		/// <summary>
		/// PlayerPrefs keys for the saved master sound level and playlist level.
		/// </summary>
		private const string SOUND_VOLUME = "SOUND_VOLUME";
		private const string MUSIC_VOLUME = "MUSIC_VOLUME";


		/// <summary>
		/// Each string from here to the bus settings is a sound name set in the Inspector and
		/// handed to MasterAudio's PlaySound. Either this class's Play helpers pass it, or callers
		/// read the matching property.
		/// </summary>
		[Header ("Button settings")]

		[SerializeField]
		private string genericButtonClickSound = string.Empty;


		[SerializeField]
		private string startMenuButtonSound = string.Empty;

		[SerializeField]
		private string startWarButtonSound = string.Empty;

		[SerializeField]
		private string lobbyButtonSound = string.Empty;

		[SerializeField]
		private string openStockButtonSound = string.Empty;

		[SerializeField]
		private string closeStockButtonSound = string.Empty;

		[SerializeField]
		private string inviteToStockButtonSound = string.Empty;

		[SerializeField]
		private string releaseProvinceButtonSound = string.Empty;

		[SerializeField]
		private string nuclearAttackButtonSound = string.Empty;

		[SerializeField]
		private string stopButtonSound = string.Empty;

		[SerializeField]
		private string playButtonSound = string.Empty;

		[SerializeField]
		private string fastForwardButtonSound = string.Empty;

		[SerializeField]
		private string genericTabButtonSound = string.Empty;
		[SerializeField]
		private string genericDiscardSound = string.Empty;
		[SerializeField]
		private string topNotifySound = string.Empty;


		[SerializeField]
		private string genericSliderSound = string.Empty;
		/// <summary>
		/// Value in seconds, exposed only through DelayBetweenSliderSounds; nothing in this class
		/// waits on it.
		/// </summary>
		[SerializeField]
		private float delayBetweenSliderSounds = 0.2f;

		[Header ("Window settings")]
		[SerializeField]
		private string defaultOpenWindow = string.Empty;
		[SerializeField]
		private string defaultCloseWindow = string.Empty;

		[Header ("Circular menu settings")]
		[SerializeField]
		private string openCircularMenuSound = string.Empty;

		[SerializeField]
		private string clickCircularMenuSound = string.Empty;

		[SerializeField]
		private string clickCircularHoverSound = string.Empty;

		[Header ("War settings")]
		[SerializeField]
		private string warOperationWin  = string.Empty;

		[SerializeField]
		private string warOperationFail = string.Empty;



		[SerializeField]
		private string warTheatreAmbientSound = string.Empty;

		[SerializeField]
		private string operationTheatreAmbientSound = string.Empty;

		[Header ("Misc")]

		[SerializeField]
		private string cameraSnapSound = string.Empty;

		[SerializeField]
		private string normalAmbientSound = string.Empty;

		[SerializeField]
		private string provinceClickSound = string.Empty;

		[SerializeField]
		private string moneyTakeSound = string.Empty;

		[SerializeField]
		private string rebelBeginSound = string.Empty;

		[SerializeField]
		private string genericAwardSound = string.Empty;

		[Header ("Popups success / fail")]

		[SerializeField]
		private string genericSuccessSound = string.Empty;

		[SerializeField]
		private string genericFailSound = string.Empty;

		[SerializeField]
		private string newTaskSound = string.Empty;

		[SerializeField]
		private string successTaskSound = string.Empty;

		[SerializeField]
		private string projectImplementSound = string.Empty;

		[SerializeField]
		private string offerSuccessSound = string.Empty;

		[SerializeField]
		private string offerFailSound = string.Empty;

		[SerializeField]
		private string votingSuccessSound = string.Empty;

		[SerializeField]
		private string votingFailSound = string.Empty;

		[SerializeField]
		private string spySuccessSound = string.Empty;

		[SerializeField]
		private string spyFailSound = string.Empty;
	
		/// <summary>
		/// Names matched against MasterAudio's bus names in Awake. An empty list leaves SoundsBus
		/// empty, which also makes LoadSoundsVolume skip restoring the saved sound level.
		/// </summary>
		[Header ("Bus settings")]
		[SerializeField]
		private List<string>
				soundsBusNames = new List<string> ();

		/// <summary>
		/// Used to find ambientBus, to stop ambient sounds in PlayAmbitentSound, and as the fade
		/// target in VolumeUpdate.
		/// </summary>
		[SerializeField]
		private string
				uiAmbientBusName = string.Empty;

		/// <summary>
		/// Each playlist name is checked against MasterAudio's playlist names in Awake and started
		/// by the matching SwitchTo method.
		/// </summary>
		[Header ("Playlist names")]
		[SerializeField]
		private string
				menuPlaylistName = string.Empty;

		[SerializeField]
		private string
				peacePlaylistName = string.Empty;

		[SerializeField]
		private string
				warPlaylistName = string.Empty;

		private List<GroupBus>
				soundsBus = new List<GroupBus> ();

		/// <summary>
		/// Holds the last multiplier computed by VolumeUpdate; 1 means the ambient bus gets the
		/// full sound volume.
		/// </summary>
		private float
				ambientBusVolumeMod = 1;

		// ==============================================================================================================

		#region property

		public MasterAudio MasterAudioInstance {
				get;
				private set;
		}

		/// <summary>
		/// Set once in Awake from the prefab, like MasterAudioInstance; OnDestroy destroys both
		/// objects.
		/// </summary>
		public PlaylistController
				Playlist {
				get;
				private set;
		}

		public string StartMenuButtonSound {
				get {
						return startMenuButtonSound;
				}
		}

		public string StartWarButtonSound {
				get {
						return startWarButtonSound;
				}
		}

		public string LobbyButtonSound {
				get {
						return lobbyButtonSound;
				}
		}

		public string OpenStockButtonSound {
				get {
						return openStockButtonSound;
				}
		}

		public string CloseStockButtonSound {
				get {
						return closeStockButtonSound;
				}
		}

		public string InviteToStockButtonSound {
				get {
						return inviteToStockButtonSound;
				}
		}

		public string ReleaseProvinceButtonSound {
				get {
						return releaseProvinceButtonSound;
				}
		}

		public string OpenCircularMenuSound
		{
				get {
						return openCircularMenuSound;			
				}		
		}

		public string ClickCircularMenuSound
		{
				get {
						return clickCircularMenuSound;			
				}		
		}

		public string NuclearAttackButtonSound {
				get {
						return nuclearAttackButtonSound;			
				}
		}

		public string WarOperationWin
		{
				get {
						return warOperationWin;			
				}		
		}

		public string WarOperationFail
		{
				get {
						return warOperationFail;			
				}		
		}

		public string CameraSnapSound {
				get {
						return cameraSnapSound;			
				}
		}

		public string NormalAmbientSound {
				get {
						return normalAmbientSound;			
				}
		}

		public string WarTheatreAmbientSound {
				get {
						return warTheatreAmbientSound;			
				}
		}
		public string StopButtonSound {
				get {
						return stopButtonSound;			
				}
		}

		public string PlayButtonSound {
				get {
						return playButtonSound;			
				}
		}

		public string FastForwardButtonSound {
				get {
						return fastForwardButtonSound;			
				}
		}

		public string DefaultOpenWindow {
				get {
						return defaultOpenWindow;			
				}
		}
		public string DefaultCloseWindow {
				get {
						return defaultCloseWindow;			
				}		
		}

		public string ProvinceClickSound {
				get {
						return provinceClickSound;			
				}		
		}

		public string GenericTabButtonSound {
				get {
						return genericTabButtonSound;			
				}
		}
	
		public string MoneyTakeSound {
				get {
						return moneyTakeSound;			
				}		
		}

		public string NewTaskSound {
				get {
						return newTaskSound;			
				}		
		}

		public string SuccessTaskSound {
				get {
						return successTaskSound;			
				}		
		}

		public string ProjectImplementSound {
				get {
						return projectImplementSound;			
				}		
		}

		public string OfferSuccessSound {
				get {
						return offerSuccessSound;			
				}		
		}

		public string OfferFailSound {
				get {
						return offerFailSound;			
				}		
		}

		public string VotingSuccessSound {
				get {
						return votingSuccessSound;			
				}		
		}

		public string VotingFailSound {
				get {
						return votingFailSound;			
				}		
		}

		public string GenericSuccessSound {
				get {
						return genericSuccessSound;			
				}
		}

		public string GenericFailSound {
				get {
						return genericFailSound;			
				}		
		}

		public string SpySuccessSound {
				get {
						return spySuccessSound;			
				}		
		}

		public string SpyFailSound {
				get {
						return spyFailSound;			
				}		
		}

		public string RebelBeginSound {
				get {
						return rebelBeginSound;			
				}		
		}

		public float DelayBetweenSliderSounds {
				get {
						return delayBetweenSliderSounds;			
				}		
		}

		public string GenericDiscardSound {
				get {
						return genericDiscardSound;			
				}		
		}

		public string GenericAwardSound {
				get {
						return genericAwardSound;			
				}		
		}

		public string OperationTheatreAmbientSound {
				get {
						return operationTheatreAmbientSound;			
				}		
		}

		public string TopNotifySound {
				get {
						return topNotifySound;			
				}		
		}

		#endregion

		// =============================================================================================================
		#endregion

		// =============================================================================================================

		private void Awake ()
		{
				// Destroy is deferred to the end of the frame. The old manager's OnDestroy
				// therefore runs later and removes its own MasterAudio and playlist objects, not
				// the ones spawned below.
				if (instance != null) {
						Destroy (instance.gameObject);
				}
				instance = this;

				// The spawned objects are separate roots, not children of this manager, which is
				// why they need their own DontDestroyOnLoad and cleanup.
				MasterAudioInstance = Instantiate (masterAudioPrefab) as MasterAudio;
				Playlist = Instantiate (playlistPrefab) as PlaylistController;

				// One pass sorts the spawned buses. Each bus whose name is listed goes into
				// SoundsBus, and the ambient bus is the last one named uiAmbientBusName. A single
				// bus can land in both.
				foreach (GroupBus g in MasterAudioInstance.groupBuses) {
						if (SoundsBusNames.Contains (g.busName)) {
								SoundsBus.Add (g);
						}
						if (g.busName == uiAmbientBusName) {
								ambientBus = g;	
						}
				}

				ScaleAmbitenByZoom = true;

				// Marking all three keeps the audio alive across scene loads. The MasterAudio and
				// playlist objects are separate roots, so each must be marked on its own.
				DontDestroyOnLoad (gameObject);
				DontDestroyOnLoad (MasterAudioInstance.gameObject);
				DontDestroyOnLoad (Playlist.gameObject);

				// Each check only logs an error, and Awake continues with a playlist name that
				// doesn't exist.
				CheckError (menuPlaylistName);
				CheckError (peacePlaylistName);
				CheckError (warPlaylistName);

				// Volumes are restored only after the instances exist, because both loaders read
				// and write MasterAudio's static levels.
				LoadSoundsVolume ();
				LoadMusicVolume ();
		}
		// ==============================================================================================================

		// ==============================================================================================================

		IEnumerator VolumeUpdate ()
		{		
				// This coroutine loop runs while the object exists and re-fades the ambient bus
				// once per second. A pass is skipped while the camera selector, the ambient bus or
				// MasterAudio is missing.
				while (gameObject != null) {
						if (GlobalManager.Instance.camSelector != null
						    && ambientBus != null && MasterAudioInstance != null) {
								if (ScaleAmbitenByZoom) {
										ambientBusVolumeMod = 1f - GlobalManager.Instance.camSelector.ScrollGuiOnModFixNormal;
								} else {
										ambientBusVolumeMod =  1f;
								}
								// The target is the multiplier times the master sound level. For
								// example, a selector value of 0.25 and a sound volume of 0.8 give
								// (1 - 0.25) × 0.8 = 0.6.
								MasterAudio.FadeBusToVolume (uiAmbientBusName, ambientBusVolumeMod * GetSoundsVolume ());
						}
						yield return new WaitForSeconds (1);
				}
		}

		// ==============================================================================================================

		// ==============================================================================================================

		void OnDestroy ()
		{
				// DestroyImmediate removes the spawned audio objects at once. They are separate
				// DontDestroyOnLoad roots, so nothing else in this class would remove them.
				if (MasterAudioInstance != null) {
						DestroyImmediate (MasterAudioInstance.gameObject);	
				}
				if (Playlist != null) {
						DestroyImmediate (Playlist.gameObject);
				}
		}
		// ==============================================================================================================

		// ==============================================================================================================

		public void SwitchToMenuMusic ()
		{
				// Menu and peace music restart their playlist on every call; only the war switch
				// checks what is already playing.
				MasterAudio.StartPlaylist (menuPlaylistName);
		}

		public void SwitchToPeaceGamplayMusic ()
		{
				MasterAudio.StartPlaylist (peacePlaylistName);			
		}

		public void SwitchToWarGamplayMusic ()
		{
				// Starts the war playlist only when no controller is reported or the current one
				// plays another playlist, so repeated calls during war don't restart the music.
				PlaylistController curPlaylist = MasterAudio.OnlyPlaylistController;
				if (curPlaylist == null || curPlaylist.PlaylistName != warPlaylistName) {
						MasterAudio.StartPlaylist (warPlaylistName);			
				}
		}
		// ==============================================================================================================

		// ==============================================================================================================

		public void PlaySound (string soundName)
		{
				// The sound plays only once MasterAudioInstance exists; the name goes to LogInfo
				// either way.
				if (MasterAudioInstance != null) {
						MasterAudio.PlaySound (soundName);		
				}

				LogInfo (soundName);
		}

		public void PlayAmbitentSound (string soundName, bool stopCurrentAmbitent = true)
		{
				// By default, everything on the ambient bus is stopped first so ambient tracks
				// don't stack; pass false to keep the current one playing alongside.
				if (stopCurrentAmbitent && MasterAudioInstance != null) {
						MasterAudio.StopBus (uiAmbientBusName);		
				}
				PlaySound (soundName);
		}

		public void PlayOpenCircularMenuSound()
		{
				// Each helper below plays one configured name through MasterAudio's static
				// PlaySound and then passes that name to LogInfo.
				MasterAudio.PlaySound (openCircularMenuSound);
				LogInfo (openCircularMenuSound);
		}

		public void PlayCirculatMenuClick()
		{
				MasterAudio.PlaySound (clickCircularMenuSound);
				LogInfo (clickCircularMenuSound);
		}

		public void PlayCirculatInactiveMenuClick()
		{
				// An inactive circular-menu entry plays the generic button click rather than the
				// circular-menu click.
				MasterAudio.PlaySound (genericButtonClickSound);
				LogInfo (genericButtonClickSound);
		}

		public void PlayCircularHoverMenuClick()
		{
				MasterAudio.PlaySound (clickCircularHoverSound);
				LogInfo (clickCircularHoverSound);
		}

		public void PlayButtonClickSound()
		{
				MasterAudio.PlaySound (genericButtonClickSound);
				LogInfo (genericButtonClickSound);		
		}

		public void PlayGenericSliderSound()
		{
				MasterAudio.PlaySound (genericSliderSound);
				LogInfo (genericSliderSound);
		}

		public void PlayGenericTabSound()
		{
				MasterAudio.PlaySound (genericTabButtonSound);
				LogInfo (genericTabButtonSound);				
		}

		void LogInfo (string txt)
		{
		}

		public void AddSoundToAllButtons (GameObject currentObject)
		{
				if (currentObject == null) {
						return;
				}
						// Passing true includes inactive children, so hidden buttons get the
						// component too. GetComponentsInChildren also returns a Button on
						// currentObject itself.
						Button[] buttons = currentObject.GetComponentsInChildren<Button> (true);
						for (int i = 0; i < buttons.Length; i++) {
								AddSoundToGuiElement (buttons [i].gameObject);	
						}				
		}

		public void AddSoundToAllSliders (GameObject currentObject)
		{
				if (currentObject == null) {
						return;
				}
						// Sliders get the slider-specific component instead of the clickable one.
						Slider[] sliders = currentObject.GetComponentsInChildren<Slider> (true);
						for (int i = 0; i < sliders.Length; i++) {
								AddSoundToSlider (sliders [i].gameObject);	
						}					
		}

		public void AddSoundToAllToggles (GameObject currentObject)
		{
				if (currentObject == null) {
						return;
				}				
						// Toggles share the clickable-element component used for buttons.
						Toggle[] toggles = currentObject.GetComponentsInChildren<Toggle> (true);
						for (int i = 0; i < toggles.Length; i++) {
								AddSoundToGuiElement (toggles [i].gameObject);	
						}					
		}

		public void AddSoundToSlider (GameObject element)
		{
				if (element == null) {
						return;
				}
				// The component is added only when absent, so repeated calls on the same hierarchy
				// never stack duplicates.
				if (element.GetComponent<SoundOnSliderElement> () == null) {
						element.AddComponent<SoundOnSliderElement> ();
				}
		}

		public void AddSoundToGuiElement (GameObject element)
		{
				if (element == null) {
						return;
				}				

				// Same guard as for sliders: an element keeps at most one component added by this
				// method.
				if (element.GetComponent<SoundOnClickableElemment> () == null) {
						element.AddComponent<SoundOnClickableElemment> ();
				}				

		}
		// ==============================================================================================================

		// ==============================================================================================================

		public float GetSoundsVolume ()
		{
				// The master sound level also serves as the base of the ambient bus target in
				// VolumeUpdate.
				return MasterAudio.MasterVolumeLevel;
		}

		public void SetSoundsVolume (float newVolume, bool dontSave = false)
		{
				// Clamp01 bounds the level: 1.4 becomes 1, -0.2 becomes 0, and 0.5 stays 0.5.
				float fRes = Mathf.Clamp01 (newVolume);

				MasterAudio.MasterVolumeLevel = fRes;

				// LoadSoundsVolume passes dontSave so that restoring a saved value doesn't write
				// it straight back.
				if (!dontSave) {
						PlayerPrefs.SetFloat (SOUND_VOLUME, fRes);
				}
		}

		public float GetMusicVolume ()
		{
				return MasterAudio.PlaylistMasterVolume;
		}

		public void SetMusicVolume (float newVolume)
		{
				// The assignment's value is the clamped level, so MasterAudio and PlayerPrefs
				// receive the same number. Unlike SetSoundsVolume, this always saves.
				PlayerPrefs.SetFloat (MUSIC_VOLUME, MasterAudio.PlaylistMasterVolume = Mathf.Clamp01 (newVolume));
		}

		void LoadSoundsVolume ()
		{

				// Returns early when Awake matched no bus names, which leaves the saved sound
				// level neither applied nor written.
				if (SoundsBus.Count == 0) {
						return;
				}

				// With a saved key, the level is applied without re-saving. Without one, the
				// current MasterAudio level is stored, so later launches find a key.
				if (PlayerPrefs.HasKey (SOUND_VOLUME)) {
						SetSoundsVolume (PlayerPrefs.GetFloat (SOUND_VOLUME), true);	
				} else {
						PlayerPrefs.SetFloat (SOUND_VOLUME, GetSoundsVolume ());
				}
		}

		void LoadMusicVolume ()
		{
				if (Playlist == null) {
						return;
				}
				if (PlayerPrefs.HasKey (MUSIC_VOLUME)) {
						// Assigns the saved level directly rather than through SetMusicVolume, so
						// nothing is written back.
						MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat (MUSIC_VOLUME);
				} else {
						PlayerPrefs.SetFloat (MUSIC_VOLUME, MasterAudio.PlaylistMasterVolume);
				}
		}

		void CheckError (string playlist)
		{
				// Looks the name up in the spawned MasterAudio's playlist names. A miss only logs;
				// the SwitchTo methods still pass the name as configured.
				if (!MasterAudioInstance.PlaylistNames.Contains (playlist)) {
						Debug.LogError ("Playlist with neame " + playlist + " dont exist in Master audio");
				}
		}
		// ==============================================================================================================
}
