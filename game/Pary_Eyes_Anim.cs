/*
 * Ping-pongs the renderer's _Tint between colorStart and colorEnd, while a coroutine rotates that
 * pair through Color1 to Color2, Color2 to Color3 and Color3 to Color1, one step every duration
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Pary_Eyes_Anim : MonoBehaviour {

	// Animación de los ojos de Pary

	public Color colorStart = Color.red;
	public Color colorEnd = Color.blue;
	public Color Color1=Color.red;
	public Color Color2=Color.green;
	public Color Color3=Color.blue;
	public float duration     = 0.2f;
	public int ColorType=0;
	public bool ChangingColor=true;
 
    void OnEnable()
    {
    	StartCoroutine(ChangeColorType());
    }
 
    void Update()
    {
    if (ChangingColor==false){
    	StartCoroutine(ChangeColorType());
	}else{
        // t runs from 0 to 1 and back over 2 × duration seconds, 0.4 s with the default duration.
        float t = Mathf.PingPong(Time.time, duration) / duration;
        Color tint=Color.Lerp(colorStart, colorEnd, t);
        renderer.material.SetColor("_Tint", tint);
	}
    }
    	
	IEnumerator ChangeColorType(){
		ChangingColor=true;
		// At ColorType 3 only the reset to 0 happens, so the Color3-to-Color1 pair holds for two
		// waits before the cycle restarts.
		if (ColorType==0){
			colorStart=Color1;
			colorEnd=Color2;
			ColorType++;
		}else if (ColorType==1){
			colorStart=Color2;
			colorEnd=Color3;
			ColorType++;
		}else if (ColorType==2){
			colorStart=Color3;
			colorEnd=Color1;
			ColorType++;
		}else
			ColorType=0;
		// ChangingColor stays true for this wait, so Update starts no other coroutine meanwhile.
		yield return new WaitForSeconds (duration);
		ChangingColor=false;
}

}
