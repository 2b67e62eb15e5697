/*
 * Plays background loops on this object's AudioSource and one-shot effects on sfx, in response to
 * PlayLoop and PlaySound signals and the two toggle buttons. The on/off settings live in
 * PlayerPrefs under GameData.Music and GameData.Sound and count as "on" when unset. Each play path
 * reads them at call time, so a toggle takes effect on the next request. The object survives scene
 * loads, and music starts 1.8 seconds after Start through PlayMusic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
	public class SoundSystem : MonoBehaviour {
		// Music
		public AudioClip music;		
		public AudioClip cityscape;
		public AudioClip cupambience;

		// Sounds
		public AudioClip[] birdhits;
		public AudioClip ufohit;

		public AudioClip ui1;
		public AudioClip ui2;
		public AudioClip ui3;
		public AudioClip success;
		public AudioClip failed;
		public AudioClip caching;

		public AudioClip kick1, kick2, kick3, kick4;
		public AudioClip[] claps;
		public AudioClip[] metal;
		public AudioClip[] net;

		/// <summary>
		/// Music source, fetched in Start; effects go through the separately assigned sfx source
		/// instead.
		/// </summary>
		private AudioSource audioSource;

		public Button SoundToggle;
		public Button MusicToggle;

		public Sprite musicOff;
		public Sprite soundOff;
		public Sprite musicOn;
		public Sprite soundOn;

		public AudioSource sfx;
		
		void Start () {
			DontDestroyOnLoad(gameObject);
			GlobalContext.RegisterForSignals (this);
			audioSource = GetComponent<AudioSource>();
			// Clearing first means each button ends up with only the handler added here.
			MusicToggle.onClick.RemoveAllListeners();
			SoundToggle.onClick.RemoveAllListeners();
			SoundToggle.onClick.AddListener(ToggleSound);
			MusicToggle.onClick.AddListener(ToggleMusic);
			// Invoke finds the method by its name string, so renaming PlayMusic would silently
			// stop the delayed start.
			Invoke ("PlayMusic",1.8f);
		}

		public void PlayMusic(){
			if(PlayerPrefs.GetString(GameData.Music, "on") == "on"){
				OnPlayLoop("music");
			}
		}
		
		/// <summary>
		/// Refreshes both toggle icons from the stored settings every time the object is enabled,
		/// so they match PlayerPrefs.
		/// </summary>
		void OnEnable(){
			if(PlayerPrefs.GetString(GameData.Sound, "on") == "on"){
				SoundToggle.gameObject.GetComponent<Image>().sprite = soundOn;
			}else{
				SoundToggle.gameObject.GetComponent<Image>().sprite = soundOff;
			}
			
			if(PlayerPrefs.GetString(GameData.Music, "on") == "on"){
				MusicToggle.gameObject.GetComponent<Image>().sprite = musicOn;
			}else{
				MusicToggle.gameObject.GetComponent<Image>().sprite = musicOff;
			}
		}
		
		public void ToggleSound(){
			if(PlayerPrefs.GetString(GameData.Sound, "on") == "on"){
				SoundToggle.gameObject.GetComponent<Image>().sprite = soundOff;
				PlayerPrefs.SetString(GameData.Sound, "off");
				sfx.Stop();
			}else{
				SoundToggle.gameObject.GetComponent<Image>().sprite = soundOn;
				PlayerPrefs.SetString(GameData.Sound, "on");
			}
			// Played directly rather than through OnPlaySound, and after the Stop above, so the
			// click sounds whatever the sound setting is.
			sfx.PlayOneShot(ui1);
			
		}
		
		/// <summary>
		/// Unlike ToggleSound, the click plays before the setting changes.
		/// </summary>
		public void ToggleMusic(){
			sfx.PlayOneShot(ui1);
			if(PlayerPrefs.GetString(GameData.Music, "on") == "on"){
				MusicToggle.gameObject.GetComponent<Image>().sprite= musicOff;
				PlayerPrefs.SetString(GameData.Music, "off");
				// Turning music off stops whatever loop is playing, including cityscape or
				// cupambience, while turning it back on always resumes the main music track.
				audioSource.Stop();
			}else{
				MusicToggle.gameObject.GetComponent<Image>().sprite= musicOn;
				PlayerPrefs.SetString(GameData.Music, "on");
				OnPlayLoop("music");
			}
		}
		
		[SimpleSignals.ListenTo(typeof(PlayLoop), SimpleSignals.ListenerType.Every)]
		public void OnPlayLoop(string name){
			if(PlayerPrefs.GetString(GameData.Music, "on") == "on"){
				if(name == "music"){
					if(audioSource.clip != music || !audioSource.isPlaying){
						audioSource.clip = music;
						audioSource.Play();
					}
				}
				if(name == "cityscape"){
					audioSource.clip = cityscape;
					audioSource.Play();
				}
				if(name == "cupambience"){
					audioSource.clip = cupambience;
					audioSource.Play();
				}
			}
		}
		
		
		[SimpleSignals.ListenTo(typeof(PlaySound), SimpleSignals.ListenerType.Every)]
		public void OnPlaySound(string  name){
			if(PlayerPrefs.GetString(GameData.Sound, "on") == "on"){
				if(name == "ui1"){
					sfx.PlayOneShot(ui1);
				}
				
				if(name == "ui2"){
					sfx.PlayOneShot(ui2);
				}
				
				if(name == "ui3"){
					sfx.PlayOneShot(ui3);
				}
				
				if(name == "success"){
					sfx.PlayOneShot(success);
				}
				
				if(name == "failed"){
					sfx.PlayOneShot(failed);
				}
				
				if(name == "caching"){
					sfx.PlayOneShot(caching);
				}
				
				if(name == "kick"){
					// Integer Random.Range excludes the upper bound, so r is 1 to 4, one value per
					// kick clip.
					int  r = UnityEngine.Random.Range(1,5);
					if(r == 1){
						sfx.PlayOneShot(kick1);
					}
					if(r == 2){
						sfx.PlayOneShot(kick2);
					}
					if(r == 3){
						sfx.PlayOneShot(kick3);
					}
					if(r == 4){
						sfx.PlayOneShot(kick4);
					}
				}
				
				if(name == "clap"){
					// Each of these arrays needs at least one clip, since Range(0, 0) returns 0
					// and indexing an empty array throws.
					int  r = UnityEngine.Random.Range(0, claps.Length);
					sfx.PlayOneShot(claps[r]);					
				}
				if(name == "metal"){
					int  r = UnityEngine.Random.Range(0, metal.Length);
					sfx.PlayOneShot(metal[r]);					
				}
				
				if(name == "net"){
					int  r = UnityEngine.Random.Range(0, net.Length);
					sfx.PlayOneShot(net[r]);					
				}

				if(name == "birdhit"){
					int  r = UnityEngine.Random.Range(0, birdhits.Length);
					sfx.PlayOneShot(birdhits[r]);					
				}

				if(name == "ufohit"){
					sfx.PlayOneShot(ufohit);					
				}

			}
		}

	}
}
