/*
 * Steps an eater sprite through closed, opening, aspirating and closing animations, driven by a
 * contact flag set through SetIsCollidingSaphir, and plays a sound on each change. Update checks
 * the flag every frame and waits for the opening and closing animations to finish before moving
 * on.
 */
using UnityEngine;

public class EaterAnimManager : MonoBehaviour {
	[SerializeField] AudioClip PrepareAudioClip;
	[SerializeField] AudioClip AspirateAudioClip;
	[SerializeField] AudioClip SwallowAudioClip;

	
	private bool isCollidingSaphir;
	PackedSprite packedSprite;
	
	void Start()
	{	
		
		// A stored soundsState of 0 mutes; any other value unmutes.
		if(PreviewLabs.PlayerPrefs.GetInt ("soundsState")==0)
			audio.mute=true;
		else
			audio.mute=false;
		packedSprite = GetComponent<PackedSprite>();
	}

	void Update()
	{
		if(isCollidingSaphir)
		{
			switch(packedSprite.CurAnimIndex)
			{
			case 0: // Etat FERME
				packedSprite.PlayAnim(2);  // Etat OUVERTURE
				PlayAudio(PrepareAudioClip,false);
				break;
			case 2:
				if(!packedSprite.IsAnimating())
				{
					packedSprite.PlayAnim(1); // Etat ASPIRE
					PlayAudio(AspirateAudioClip,true);
				}
				break;
			}
		}
		else
		{
			switch(packedSprite.CurAnimIndex)
			{
			case 1: // Etat OUVERT
			// If contact ends mid-opening, closing starts at once.
			case 2: // Etat OUVERTURE
				packedSprite.PlayAnim(3);  // Etat FERMETURE
				PlayAudio(SwallowAudioClip,false);
				break;
			case 3:
				if(!packedSprite.IsAnimating())
				{
					packedSprite.PlayAnim(0); // Etat FERME
				}
				break;
			}
		}
	}
	void PlayAudio(AudioClip ac,bool b)
	{
		audio.clip = ac;
		// Only the aspirate clip loops, until the swallow clip replaces it.
		audio.loop = b;
		audio.Play();
	}
	public void SetIsCollidingSaphir(bool b)
	{
		isCollidingSaphir = b;
	}

	
}
