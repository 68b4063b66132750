/*
 * Drives one card of a solitaire field. Init places the card from a CardPosition, setObjectOrder
 * layers its sprite and any overlay, and checkStack shows the face or the back depending on the
 * list of higher cards that currently overlap its trigger. Trigger enter and exit events keep that
 * overlap list up to date, so a card flips open when the last card covering it leaves. solve and
 * restorePosition apply and undo a card's effect on shared counters in the scene controller's
 * field container: the remaining water cards gate the sand cards, and the tool flag gates the wood
 * cards. The trigger callbacks reach the scene controller through checkStack, so they rely on Init
 * having stored it.
 */
using System;
using System.Collections.Generic;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardObject : MonoBehaviour {

	/// <summary>
	/// Starts as Close in Awake. Solved makes checkStack and OnTriggerEnter2D leave the card alone.
	/// </summary>
	[HideInInspector]
	public CardObject.State state;
	public CardObject.Type type;

	/// <summary>
	/// Card value taken from the position data; Init draws 1 to 12 when that value is 0.
	/// </summary>
	[HideInInspector]
	public int number;
	/// <summary>
	/// Base sorting order, four times the position's no, which leaves +1 to +3 for overlay layers
	/// below the next card.
	/// </summary>
	[HideInInspector]
	public int actualOrderIndex;
	/// <summary>
	/// Atlas key of the face sprite: a random variant prefix plus the number, or "tool" for tool
	/// cards.
	/// </summary>
	[HideInInspector]
	public string spriteName;

	private SolitaireSceneController solitaireSceneController;

	/// <summary>
	/// Colliders of overlapping cards that sort above this one and had no y rotation when they
	/// entered. The card stays face-down while this list is non-empty.
	/// </summary>
	private List<Collider2D> cardObjectColliderListStack;

	private SpriteRenderer spriteRenderer;

	private Animator waterAnim;
	private Animator standardAnim;
	private Animator woodAnim;

	private Animator brokenStoneAnim;

	/// <summary>
	/// Kept so that restorePosition can put the card back and setObjectOrder can read the type
	/// string.
	/// </summary>
	private CardPosition realPos;

	/// <summary>
	/// True while the open-flip rotation tween started in checkStack is running.
	/// </summary>
	public bool isFlipping;

	void Awake ()
	{
		state = CardObject.State.Close;

		cardObjectColliderListStack = new List<Collider2D> ();

		spriteRenderer = GetComponent<SpriteRenderer> ();
	}
	
	void Start()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		
		// Runs for wood cards whose animator is idle in "New State", that are still closed and are
		// not being tweened. With no covering cards and the tool solved, checkStack starts the
		// flip, and the running tween stops this from repeating. Otherwise it re-applies the card
		// back every frame.
		if (woodAnim) {
			if (woodAnim.GetCurrentAnimatorStateInfo (0).IsName ("New State") && state == CardObject.State.Close && !DOTween.IsTweening (this.transform)) {
				checkStack (true);
			}
		}

	}

	/// <summary>
	/// Must run after Awake. realPos is stored before setObjectOrder because that method reads
	/// realPos.type. checkStack(false) runs last, so the first face or back appears without
	/// animation.
	/// </summary>
	public void Init (SolitaireSceneController solitaireSceneController, CardPosition pos)
	{
		if (pos.value == 0) {
			// The integer Random.Range excludes its maximum, so this picks 1 to 12.
			pos.value = UnityEngine.Random.Range (1, 13);
		}

		number = pos.value;
		spriteName = solitaireSceneController.getRandomCardVariant () + number;

		realPos = pos;

		this.solitaireSceneController = solitaireSceneController;

		transform.position = new Vector2 (pos.x, pos.y);
		transform.rotation = Quaternion.Euler (0, 0, pos.rot);

		// Example: no 3 gives order 12, so this card's layers use 12 to 15 and the card at no 4
		// starts at 16.
		spriteRenderer.sortingOrder = actualOrderIndex = pos.no * 4;

		spriteRenderer.sprite = solitaireSceneController.solitaireAtlas [spriteName];

		// Strips the suffix that Unity adds to instantiated copies.
		this.name = this.name.Replace ("(Clone)", string.Empty);

		setObjectOrder ();
		checkStack (false);
	}


	public void setObjectOrder() {
		spriteRenderer.sortingOrder = actualOrderIndex;
    
		// Water, Sand, Stone and DrawSlot cards draw one step up, with the Masker child shown
		// beneath at the base order.
		if (type != CardObject.Type.Normal && type != CardObject.Type.Tool && type != CardObject.Type.Wood) {
			spriteRenderer.sortingOrder = actualOrderIndex + 1;
			this.transform.Find ("Masker").GetComponent<SpriteRenderer> ().sortingOrder = actualOrderIndex;
			this.transform.Find ("Masker").gameObject.SetActive(true);
		}

		if (type == CardObject.Type.Water) {
			// The water overlay sits above the card: background at +2, both masks at +3.
			waterAnim = GetComponentInChildren<Animator> ();
            
            transform.Find("Masker/water_bg").GetComponent<SpriteRenderer>().sortingOrder = actualOrderIndex + 2;
            transform.Find("Masker/water_mask1").GetComponent<SpriteRenderer>().sortingOrder = actualOrderIndex + 3;
            transform.Find("Masker/water_mask2").GetComponent<SpriteRenderer>().sortingOrder = actualOrderIndex + 3;
			
            waterAnim.enabled = true;
		} else if (type == CardObject.Type.Sand) {
			standardAnim = GetComponentInChildren<Animator> ();
			transform.Find ("sand").GetComponent<SpriteRenderer> ().sortingOrder = actualOrderIndex + 2;
		} else if (type == CardObject.Type.Stone) {
			standardAnim = GetComponentInChildren<Animator> ();
			transform.Find ("stone").GetComponent<SpriteRenderer> ().sortingOrder = actualOrderIndex + 2;
		} else if (type == CardObject.Type.Wood) {
			transform.Find ("Wood").GetComponent<SpriteRenderer> ().sortingOrder = actualOrderIndex + 1;
			woodAnim = GetComponentInChildren<Animator> ();
			woodAnim.enabled = true;
		} else if (!string.IsNullOrEmpty(realPos.type) && Utilities.ParseEnum<CardObject.Type>(realPos.type) == CardObject.Type.Tool) {
			type = CardObject.Type.Tool;
			spriteName = "tool";
		}
	}

	/// <summary>
	/// Marks the card solved and applies its effect. Solving the last water card brings the counter
	/// to 0 and enables every sand card. A tool sets the flag, enables wood, flies off and turns
	/// undo off. A stone spawns the broken-stone effect. Every solve raises the combo and solved
	/// counters.
	/// </summary>
	public void solve ()
	{
		state = CardObject.State.Solved;
		if (type == CardObject.Type.Water) {
			solitaireSceneController.fieldCardContainer.waterCardLeft--;
			if (solitaireSceneController.fieldCardContainer.waterCardLeft == 0) {
				solitaireSceneController.fieldCardContainer.EnableAllSandCard ();
			}
			waterAnim.enabled = false;
			this.transform.Find ("Masker").gameObject.SetActive(false);
			Instantiate (solitaireSceneController.waterParticle, this.transform.position, this.transform.rotation).GetComponent<ParticleSystem> ();
		} else if (type == CardObject.Type.Tool) {
			solitaireSceneController.fieldCardContainer.toolSolved = true;
			solitaireSceneController.fieldCardContainer.EnableAllWoodCard ();
			removeToolCard ();
			solitaireSceneController.undoEnable = false;
			this.GetComponent<BoxCollider2D> ().enabled = false;
		} else if (type == CardObject.Type.Stone) {
			Instantiate (solitaireSceneController.brokenStoneObject, this.transform.position, this.transform.rotation).GetComponent<Animator>();
		}

		solitaireSceneController.ComboCount++;
		solitaireSceneController.CardSolvedCount++;
	}

	/// <summary>
	/// Uses the overlay animator that setObjectOrder found, so it needs a Sand or Stone card.
	/// </summary>
	public void enableSand ()
	{
		standardAnim.Play ("stone_sand_card_anim_backward");
	}

	/// <summary>
	/// Re-enables the overlay animator if it was turned off, so that Play takes effect.
	/// </summary>
	public void removeSand ()
	{
		if (!standardAnim.enabled) {
			standardAnim.enabled = true;
		}
		standardAnim.Play ("stone_card_anim_controller");
	}

	/// <summary>
	/// Requires a Wood card, since only that branch of setObjectOrder sets woodAnim.
	/// </summary>
	public void removeWood ()
	{
		woodAnim.Play ("backward wood");
	}

	/// <summary>
	/// Sends the tool card off the field. It follows a 1.5 s Catmull-Rom path through (0,3), the
	/// field container and (0,-3), spins and scales to 3 over 2 s, and fades. The fade's completion
	/// destroys the object.
	/// </summary>
	public void removeToolCard(){
		Vector3 endPosition = new Vector3 (0, 3, 1);
		Vector3 pos1 = this.solitaireSceneController.fieldCardContainer.transform.position;
		Vector3 endPosition2 = new Vector3 (0, -3, 1);
		this.transform.DOPath (new Vector3[3] { endPosition, pos1, endPosition2 }, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10);
		Vector3 angle = transform.rotation.eulerAngles;
		// The integer range gives -1090 to -1071 degrees, about three full turns.
		angle.z += UnityEngine.Random.Range (-1090, -1070);
		this.transform.DORotate (angle, 2, RotateMode.FastBeyond360).SetEase (Ease.Linear);
		this.transform.DOScale(new Vector3(3, 3, 1), 2);
		spriteRenderer.DOColor (new Color(255,255,255,0), 2).OnComplete (delegate() {
			Destroy(this.transform.gameObject);
		});
	}

	/// <summary>
	/// Undoes a solve. It re-enables the collider, lowers the solved counter, restores the sorting
	/// layer and order, and puts the card back open at realPos under the field container.
	/// ComboCount is left unchanged.
	/// </summary>
	public void restorePosition ()
	{
		this.GetComponent<BoxCollider2D> ().enabled = true;
		solitaireSceneController.CardSolvedCount--;
		spriteRenderer.sortingLayerName = "Default";
		setObjectOrder ();

		transform.position = new Vector2 (realPos.x, realPos.y);
		transform.rotation = Quaternion.Euler (0, 0, realPos.rot);
		transform.SetParent (solitaireSceneController.fieldCardContainer.transform);
		state = CardObject.State.Open;
		if (type == CardObject.Type.Water) {
			// Checked before the increment: if this water card had brought the counter to 0, sand
			// cards are disabled again, then the count goes back up by one.
			if (solitaireSceneController.fieldCardContainer.waterCardLeft == 0) {
				solitaireSceneController.fieldCardContainer.DisableAllSandCard ();
			}
			solitaireSceneController.fieldCardContainer.waterCardLeft++;
		}
	}

	/// <summary>
	/// Solved cards are left alone, and any covering card shows the back. With none, a wood card
	/// stays closed until the tool is solved. Otherwise the card opens at once, or with withAnim it
	/// jumps to y 180 and tweens back over 1 s while onFlipUpdate swaps in the face.
	/// </summary>
	public void checkStack (bool withAnim)
	{
		if (this.state != CardObject.State.Solved) {
			if (cardObjectColliderListStack.Count == 0) {
				if (!solitaireSceneController.fieldCardContainer.toolSolved && type == CardObject.Type.Wood) {
					spriteRenderer.sprite = solitaireSceneController.solitaireAtlas ["card_back"];
					state = CardObject.State.Close;
				} else if (withAnim) {
					Vector3 r = transform.rotation.eulerAngles;
					Vector3 rr = transform.rotation.eulerAngles;
					rr.y = 180;
					rr.z *= -1;
					transform.rotation = Quaternion.Euler (rr.x, rr.y, rr.z);
					isFlipping = true;
					transform.DORotate (r, 1).OnUpdate (() => onFlipUpdate (this.gameObject)).OnComplete (() => isFlipping = false);
				} else {
					spriteRenderer.sprite = solitaireSceneController.solitaireAtlas [spriteName];
					state = CardObject.State.Open;
				}
			} else {
				spriteRenderer.sprite = solitaireSceneController.solitaireAtlas ["card_back"];
				state = CardObject.State.Close;
			}
		}
	}

	public void onFlipUpdate (GameObject go)
	{
		// The face appears once the tween brings y to 92 or below, roughly edge-on. After that,
		// state reads Open, so later frames change nothing.
		if (go.transform.eulerAngles.y <= 92 && go.GetComponent<CardObject> ().state != CardObject.State.Open) {
			go.GetComponent<CardObject>().state = CardObject.State.Open;
			go.GetComponent<SpriteRenderer>().sprite = solitaireSceneController.solitaireAtlas [spriteName];
		} 
	}

	/// <summary>
	/// Ignores the Black BG collider, solved cards and draw slots; every other collider must carry
	/// a CardObject. A card is added only once, only if it sorts above this one and has no y
	/// rotation. The stack is then re-checked without animation, so a covered card closes at once.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.name == "Black BG") {
			return;
		}
		if (other.gameObject.GetComponent<CardObject> ().state == CardObject.State.Solved || this.state == CardObject.State.Solved) {
			return;
		}
		if (other.gameObject.GetComponent<CardObject> ().type == CardObject.Type.DrawSlot) {
			return;
		}
		if (this.type == CardObject.Type.DrawSlot) {
			return;
		}
		if (other.gameObject.GetComponent<SpriteRenderer>().sortingOrder > spriteRenderer.sortingOrder && cardObjectColliderListStack.IndexOf (other) == -1) {
			if (other.transform.rotation.eulerAngles.y == 0) {
				cardObjectColliderListStack.Add (other);
				Debug.Log ("Enter");
			}
		}
		checkStack (false);
	}

	/// <summary>
	/// A listed card is removed only if it has no y rotation. The re-check then uses animation, so
	/// the uncovered card flips open.
	/// </summary>
	void OnTriggerExit2D (Collider2D other)
	{
		if (other.name == "Black BG") {
			return;
		}
		if (other.gameObject.GetComponent<CardObject> ().type == CardObject.Type.DrawSlot) {
			return;
		}
		if (this.type == CardObject.Type.DrawSlot) {
			return;
		}
		if (cardObjectColliderListStack.IndexOf (other) > -1) {
			if (other.transform.rotation.eulerAngles.y == 0) {
				cardObjectColliderListStack.Remove (other);
				Debug.Log ("Leave");
				checkStack (true);
			}
		}
	}

	public enum State
	{
		Open,
		Close,
		Solved
	}

	public enum Type
	{
		Normal,
		Wood,
		Water,
		Sand,
		Stone,
		Tool,
		DrawSlot
	}
}
