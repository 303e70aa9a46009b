using UnityEngine;

/// <summary>
/// Activates the level-up effect and starts its sprite animation.
/// </summary>
public class PowerLevelupEffect : MonoBehaviour{
	public AnimatedTextureUV spriteAnim;


	public void Play(){
		gameObject.SetActive(true);
		spriteAnim.Play();
	}
}
