/*
 * A purchase dialog that hides the remove-ads badge on Show and pops it in after a random 0.3 to
 * 0.5 s delay, but only when PackManager reports no earlier purchase. BounceItem lifts one gas-cap
 * pile along a bounce curve.
 */
using UnityEngine;
using System.Collections;

public class BuyGasCapsDialog : Dialog {
	public Transform removesAdsBadge;
	
	public Transform[] gasCapPiles;
	public UIText[] priceText;
	
	public AnimationCurve bounceCurve;
	
	public override void Show () {
		base.Show();
		
		Utilityx.SetVisibility(removesAdsBadge, false);
		
		if(!PackManager.HasBoughtSomething()){
			Invoke("ShowBadge", Random.Range(0.3f, 0.5f));	
		}

	}
	
	IEnumerator FadeTransform(float delay, float length, Transform t){
		float timer = 0;
		
		Vector3 startPosition = t.localPosition;		
			
		Utilityx.SetVisibility(t, false);
		
		yield return new WaitForSeconds(delay);
			
		Utilityx.SetVisibility(t, true);
		
		
		while(timer < length){
			 // The curve value at the 0..1 progress is multiplied by 0.2 and added to the starting
			 // local y.
			 t.localPosition = new Vector3( startPosition.x, startPosition.y + bounceCurve.Evaluate(timer / length) * 0.2f, startPosition.z);

			 // Dividing by timeScale turns scaled delta back into real seconds, so at timeScale
			 // 0.5 the 0.4 s bounce still takes about 0.4 real seconds.
			 timer += Time.deltaTime / Time.timeScale;
			 yield return null;
		}
	}
	
	void ShowBadge(){
		BerpIn.BerpInTransform(removesAdsBadge, 0.4f, 0.01f);
		Utilityx.SetVisibility(removesAdsBadge, true);
	}

	public void BounceItem(int index){
		// index must be a valid position in gasCapPiles.
		StartCoroutine ( FadeTransform (0, 0.4f, gasCapPiles[index]) );
	}
}
