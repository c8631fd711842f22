/*
 * Shows a short effect when a credit is captured. It switches on the value sprite that matches the
 * bonus's power and attaches itself to the ship, aimed at where the bonus was. It then moves and
 * fades that sprite over half a second. When the fade finishes, it goes back to CreditPickPool and
 * is re-parented under the pool. While it is shown, Update keeps the value root turned toward the
 * game camera.
 */
using UnityEngine;

public class CreditBonusPick : MonoBehaviour {
	public Transform bonusPickHalo;
	public Transform bonusPickValueRoot;
	public SpriteRoot bonusPickValueSprite_1;
	public SpriteRoot bonusPickValueSprite_5;
	public SpriteRoot bonusPickValueSprite_10;
	
	public Color bonusPickColor_1;
	public Color bonusPickColor_5;
	public Color bonusPickColor_10;
	
	public void Initialize(CreditBonusEntity bonus) {
		
		gameObject.SetActiveRecursively(true);
		
		bonusPickValueSprite_1.gameObject.active = bonus.power == 1;
		bonusPickValueSprite_5.gameObject.active = bonus.power == 5;
		bonusPickValueSprite_10.gameObject.active = bonus.power == 10;
		
		// Powers 1 and 5 have their own sprite and colour; any other value uses the 10-credit
		// ones.
		SpriteRoot spRoot = bonus.power == 1 ? bonusPickValueSprite_1 : bonus.power == 5 ? bonusPickValueSprite_5 : bonusPickValueSprite_10;
		
		Color color = bonus.power == 1 ? bonusPickColor_1 : bonus.power == 5 ? bonusPickColor_5 : bonusPickColor_10;
		
		spRoot.renderCamera = GameEngine.singleton.gameCamera;
		
		transform.parent = MainShip.singleton.actualShip;
		transform.localPosition = Vector3.zero;
		
		// Aims local +Z at the captured bonus, so the offset along Z below places the halo and
		// value at grabAnimDistance in that direction. That is the distance at which the bonus
		// counts as captured.
		transform.LookAt(bonus.actualBonus.position);
		
		Vector3 pickLocalPosition = new Vector3(0, 0, Parameters.singleton.grabAnimDistance);
		
		if(bonusPickHalo) {
			bonusPickHalo.transform.localPosition = pickLocalPosition;
		}
		
		if(bonusPickValueRoot) {
			bonusPickValueRoot.transform.localPosition = pickLocalPosition;
			spRoot.transform.localPosition = Vector3.zero;
		}
		
		AnimatePosition.Do(spRoot.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 1, 0), EZAnimation.linear, 0.5f, 0, null, null);
		
		spRoot.SetColor(color);
		// Fades to full transparency over the same 0.5 s. The completion callback,
		// RemovePickDeleg, recycles this pick.
		FadeSprite.Do(spRoot, EZAnimation.ANIM_MODE.To, new Color(0,0,0,0), EZAnimation.linear, 0.5f, 0, null, RemovePickDeleg);
	}
	
	void Update() {
		
		bonusPickValueRoot.transform.LookAt(GameEngine.singleton.gameCamera.transform.position, GameEngine.singleton.gameCamera.transform.up);
	}
	
	void RemovePickDeleg(EZAnimation animation) {
		CreditPickPool.singleton.FreeItem(this);
		// Leaves the ship's hierarchy so the pooled effect no longer follows the ship.
		transform.parent = CreditPickPool.singleton.transform;
	}
}
