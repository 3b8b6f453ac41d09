using UnityEngine;

/// <summary>
/// Loading screen makes use of the two methods to display the loading screen
/// coder may only edit background images and everything else should work as normal
/// </summary>

public class LoadingScreen : MonoBehaviour {
	
	//asset for the background
	public Texture2D texture;
	
	//loading screen instance for singleton
	static LoadingScreen instance;
	
	//initialise the loading screen
	void Awake (){
		
		//First we check if there are any other instances conflicting
		if(instance){
			
			//If that is the case, we destroy other instances
			Destroy(gameObject);
			// Return here so the duplicate never replaces the stored instance.
			return;
		}
		
		//Here we save our singleton instance
		instance = this;
		
		// The overlay stays hidden until Load shows it.
		gameObject.AddComponent<GUITexture>().enabled = false;
		guiTexture.texture = texture;
		// GUITexture uses viewport coordinates, so 0.5, 0.5 centres it on screen.
		transform.position = new Vector3( 0.5f , 0.5f ,0 );
		
		//Furthermore we make sure that we don't destroy between scenes (this is optional)
		DontDestroyOnLoad(this);
		}
		
		//This functions loads a level by index
		
		public static void Load ( int index ){
			
			//Here we check if instance is existing, if this is not the case we log an error
			if(NoInstance())return;
			
			//Then, we enable the GUITextue and Load the desired scene
			instance.guiTexture.enabled = true;
			Application.LoadLevel(index);
			
		}
		
		//This function loads a scene by name
		
		public static void Load ( string name ){
			
			if(NoInstance())return;
			
			instance.guiTexture.enabled = true;
			Application.LoadLevel(name);
		}
		
		//Lastly, we hide the background since we are loaded and ready
		
		void OnLevelWasLoaded (int level){
			instance.guiTexture.enabled = false;
		}
		
		//Error logging if no instance could be found in the scene
		
		static bool NoInstance (){
			// Unity's bool test on objects is false for destroyed objects as well as null.
			if(!instance)
				Debug.LogError("Loading Screen is not existing in scene.");
			
			return !instance;
			
		}
	}
