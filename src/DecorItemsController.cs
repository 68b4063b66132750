/*
 * Renders the home scene's decor: one container per decor category, each switched to a variant by
 * looking up sprites by name, shown or hidden, and then nudged into a per-variant position.
 * RenderDecorItemsWithData takes saved variant indices, either as a list or as a comma string, and
 * fills gaps with defaults. ChangeDecor and HideDecor both end in UpdateDecorVisibility, which
 * keeps the aquarium table and the wall logo in step with their containers. Taps on decor
 * colliders are passed to Emma when she is visible. The DecorItemUse event records the last bought
 * category so that ShowBuyDecorAnim can play a drop-in animation once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

public class DecorItemsController : MonoBehaviour
{
	public GameObject[] decorItemContainers;
	public HomeSceneController homeSceneController;
	public GameObject fireplaceFire;
	public GameObject catFood;
	public GameObject telephoneHandle;
	public GameObject aquariumTable;
	public SpriteRenderer wallDecorationLogo;
	public bool hideFireplaceFire;
	/// <summary>
	/// -1 means no purchase animation is pending; OnDecorItemUsed sets it and ShowBuyDecorAnim
	/// clears it after playing.
	/// </summary>
	private int lastBuyDecorCategory = -1;

	private void Awake()
	{
	}

	private void Start()
	{
		// The first child of the ceramic container is the template tile that gets cloned into a
		// grid of 14 rows by 16 columns.
		GameObject tileTemplate = this.decorItemContainers[(int)DecorID.CERAMIC].transform.GetChild(0).gameObject;
		float x = tileTemplate.transform.position.x;
		float y = tileTemplate.transform.position.y;
		Transform parent = tileTemplate.transform.parent;
		for (int i = 0; i < 14; i++)
		{
			for (int j = 0; j < 16; j++)
			{
				// Skips cell (0,0), which the template tile itself occupies.
				if (i + j > 0)
				{
					// Odd rows shift by half a tile (0.33) to stagger the pattern; for example,
					// row 1, column 2 lands at x + 1.32 + 0.33 = x + 1.65 and y - 0.16.
					GameObject tile = UnityEngine.Object.Instantiate<GameObject>(tileTemplate, new Vector3(x + (float)j * 0.66f + ((i % 2 != 0) ? 0.33f : 0f), y - (float)i * 0.16f, 1f), Quaternion.identity, parent);
					tile.name = tileTemplate.name;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only if every category had an in-range entry. A missing or too-large entry
	/// falls back to the default variant, or to hidden if the category has no default, and makes
	/// the result false.
	/// </summary>
	public bool RenderDecorItemsWithData(List<int> variants)
	{
		bool result = false;
		for (int i = 0; i < DecorManager.TOTAL_DECOR_COUNT; i++)
		{
			// Negative values pass this check and lead to HideDecor, so -1 means "not placed"
			// rather than invalid.
			if (i < variants.Count && variants[i] < Singleton<Core>.Instance.decorManager.DECOR_OPTIONS_COUNT[i])
			{
				if (variants[i] > -1)
				{
					this.ChangeDecor(i, variants[i]);
				}
				else
				{
					this.HideDecor(i);
				}
			}
			else
			{
				if (DecorManager.IsDecorHasDefault(i))
				{
					this.ChangeDecor(i, 0);
				}
				else
				{
					this.HideDecor(i);
				}
				result = true;
			}
		}
		if (!this.hideFireplaceFire)
		{
			// The fire position comes from the saved fireplace entry in decorItemLevel, not from
			// the variants argument.
			this.SetFirePlaceFirePosition(SaveManager.playerData.decorItemLevel[(int)DecorID.FIREPLACE]);
		}
		else
		{
			this.fireplaceFire.SetActive(false);
		}
		// Cat food is hidden after every render; FillCatFood is what brings it back.
		this.catFood.SetActive(false);
		return !result;
	}

	public bool RenderDecorItemsWithData(string variants)
	{
		return this.RenderDecorItemsWithData(this.ConvertVariantsFromString(variants));
	}

	/// <summary>
	/// Parses comma-separated integers; null or empty input starts from an empty list. A
	/// non-numeric piece, such as the empty one in "1,,2", makes int.Parse throw.
	/// </summary>
	private List<int> ConvertVariantsFromString(string variantsString)
	{
		List<int> list = new List<int>();
		if (!string.IsNullOrEmpty(variantsString))
		{
			string[] parts = variantsString.Split(new char[] { ',' });
			for (int i = 0; i < parts.Length; i++)
			{
				string s = parts[i];
				int item = int.Parse(s);
				list.Add(item);
			}
		}
		// Pads to TOTAL_DECOR_COUNT with 0 for categories that have a default and -1 otherwise;
		// with a count of 4, "2,1" becomes [2, 1, then 0 or -1 for each of the last two]. Extra
		// entries are kept but never read.
		while (list.Count < DecorManager.TOTAL_DECOR_COUNT)
		{
			int category = list.Count;
			bool hasDefault = DecorManager.IsDecorHasDefault(category);
			if (hasDefault)
			{
				list.Add(0);
			}
			else
			{
				list.Add(-1);
			}
		}
		return list;
	}

	private void OnEnable()
	{
		// These subscriptions are paired with the removals in OnDisable.
		base.GetComponent<TapGesture>().Tapped += new EventHandler<EventArgs>(this.OnDecorItemTouch);
		Singleton<Core>.Instance.decorManager.DecorItemUse += new DecorManager.DecorItemUseHandler(this.OnDecorItemUsed);
	}

	private void OnDisable()
	{
		// While the app is quitting, the handlers are left attached and Core is not touched.
		if (Core.isQuitting)
		{
			return;
		}
		base.GetComponent<TapGesture>().Tapped -= new EventHandler<EventArgs>(this.OnDecorItemTouch);
		Singleton<Core>.Instance.decorManager.DecorItemUse -= new DecorManager.DecorItemUseHandler(this.OnDecorItemUsed);
	}

	/// <summary>
	/// Activates the container, then gives every child SpriteRenderer, including inactive ones, the
	/// sprite named "&lt;rendererName&gt;_&lt;variant&gt;". It looks first in the home scene atlas
	/// and otherwise loads from Resources under HomeScene/Decor/&lt;decor name&gt;/. For example,
	/// "telephone_handle" with variant 2 becomes "telephone_handle_2".
	/// </summary>
	public void ChangeDecor(int category, int variant)
	{
		this.decorItemContainers[category].SetActive(true);
		if (this.decorItemContainers[category].activeSelf)
		{
			SpriteRenderer[] componentsInChildren = this.decorItemContainers[category].GetComponentsInChildren<SpriteRenderer>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				SpriteRenderer spriteRenderer = componentsInChildren[i];
				string spriteName = spriteRenderer.name + "_" + variant;
				if (this.homeSceneController.homeSceneAtlas.ContainsKey(spriteName))
				{
					spriteRenderer.sprite = this.homeSceneController.homeSceneAtlas[spriteName];
				}
				else
				{
					spriteRenderer.sprite = Resources.Load<Sprite>("HomeScene/Decor/" + DecorManager.DECOR_NAMES[category] + "/" + spriteName);
				}
			}
		}
		this.UpdateDecorVisibility(category);
		// UpdateDecorVisibility has just hidden the wall logo, so this step runs after it and
		// turns the logo back on only for variant 6.
		if (category != (int)DecorID.FIREPLACE)
		{
			if (category == (int)DecorID.WALL_DECORATION)
			{
				this.wallDecorationLogo.gameObject.SetActive(variant == 6);
				this.SetWallLogoAnim(this.wallDecorationLogo.gameObject.activeSelf);
			}
		}
		else
		{
			this.SetFirePlaceFirePosition(variant);
		}
		// Position tweaks run last, after sprites and visibility are set.
		this.SetDecorPosition((DecorID)category, variant);
	}

	/// <summary>
	/// When active, the logo's alpha loops to 0.5 and back forever, taking 2 seconds each way. When
	/// inactive, tweens targeting the logo renderer are killed without completing them.
	/// </summary>
	private void SetWallLogoAnim(bool active)
	{
		if (active)
		{
			this.wallDecorationLogo.DOFade(0.5f, 2f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			DOTween.Kill((object)this.wallDecorationLogo, false);
		}
	}

	public void HideDecor(int category)
	{
		this.decorItemContainers[category].SetActive(false);
		this.UpdateDecorVisibility(category);
	}

	/// <summary>
	/// The aquarium table shows only while the aquarium container is hidden. For the wall
	/// decoration, the logo is always switched off here, and ChangeDecor re-enables it when needed.
	/// </summary>
	public void UpdateDecorVisibility(int category)
	{
		if (category != (int)DecorID.AQUARIUM)
		{
			if (category == (int)DecorID.WALL_DECORATION)
			{
				this.wallDecorationLogo.gameObject.SetActive(false);
				this.SetWallLogoAnim(this.wallDecorationLogo.gameObject.activeSelf);
			}
		}
		else
		{
			this.aquariumTable.SetActive(!this.decorItemContainers[category].activeSelf);
		}
	}

	/// <summary>
	/// Ignored when EndObserving returns true; otherwise any tap resets the idle timer. The hit
	/// collider's name, lowercased, goes to Emma only if she is visible.
	/// </summary>
	public void OnDecorItemTouch(object sender, EventArgs e)
	{
		if (this.homeSceneController.EndObserving())
		{
			return;
		}
		this.homeSceneController.idleTime = 0f;
		TapGesture tapGesture = sender as TapGesture;
		TouchScript.Hit.HitData hitData = tapGesture.GetScreenPositionHitData();
		Collider2D collider = hitData.RaycastHit2D.collider;
		if (collider == null)
		{
			return;
		}
		string decorItemName = collider.name;
		if (Debug.isDebugBuild)
		{
			Debug.Log("Clicked decor item: " + decorItemName);
		}
		if (this.homeSceneController.IsEmmaVisible())
		{
			this.homeSceneController.emmaController.OnDecorItemClick(decorItemName.ToLower());
		}
	}

	/// <summary>
	/// Moves a category into place for the chosen variant. Categories and variants without a case
	/// keep their current position.
	/// </summary>
	public void SetDecorPosition(DecorID category, int variant)
	{
		switch (category)
		{
		case DecorID.FLOOR_LAMP:
		{
			// Without the includeInactive flag, only active renderers are collected. The lamp
			// light is placed relative to the renderer just before it in this order.
			SpriteRenderer[] componentsInChildren = this.decorItemContainers[(int)category].GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name == "floor_lamp_light")
				{
					switch (variant)
					{
					case 0:
					case 3:
						componentsInChildren[i].transform.position = componentsInChildren[i - 1].transform.position + new Vector3(0f, 0.36f, 0f);
						break;
					case 1:
						componentsInChildren[i].transform.position = componentsInChildren[i - 1].transform.position + new Vector3(0f, -0.03f, 0f);
						break;
					case 2:
					case 4:
						componentsInChildren[i].transform.position = componentsInChildren[i - 1].transform.position + new Vector3(0f, 0.2f, 0f);
						break;
					}
				}
			}
			break;
		}
		case DecorID.AQUARIUM:
		{
			Transform transform = this.decorItemContainers[(int)category].transform;
			switch (variant)
			{
			case 0:
				transform.position = new Vector2(2.58f, -0.38f);
				break;
			case 1:
				transform.position = new Vector2(2.657f, -0.334f);
				break;
			case 2:
				transform.position = new Vector2(2.523f, -0.229f);
				break;
			case 3:
				transform.position = new Vector2(2.594f, -0.213f);
				break;
			case 4:
				transform.position = new Vector2(2.563f, -0.213f);
				break;
			}
			break;
		}
		case DecorID.TELEPHONE:
		{
			SpriteRenderer[] componentsInChildren = this.decorItemContainers[(int)category].GetComponentsInChildren<SpriteRenderer>();
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				if (componentsInChildren[j].name == "telephone_handle")
				{
					// Variants 0 and 1 share one handle offset; variant 2 and above use another.
					if (variant < 2)
					{
						componentsInChildren[j].transform.localPosition = new Vector3(-3.899f, -2.111f, 0f);
					}
					else
					{
						componentsInChildren[j].transform.localPosition = new Vector3(-3.923f, -2.233f, 0f);
					}
				}
			}
			break;
		}
		case DecorID.WALL_DECORATION:
		{
			Transform wallTransform = this.decorItemContainers[(int)category].transform;
			// Only variant 6 moves the container; other variants keep their existing position.
			if (variant == 6)
			{
				wallTransform.position = new Vector2(0f, 2.45f);
			}
			break;
		}
		case DecorID.MUSIC_INSTRUMENT:
		{
			Transform instrumentTransform = this.decorItemContainers[(int)category].transform;
			switch (variant)
			{
			case 0:
				instrumentTransform.position = new Vector2(0.17f, -1.76f);
				break;
			case 1:
				instrumentTransform.position = new Vector2(0.16f, -1.38f);
				break;
			case 2:
				instrumentTransform.position = new Vector2(0.16f, -1.53f);
				break;
			case 3:
				instrumentTransform.position = new Vector2(0.16f, -1.38f);
				break;
			case 4:
				instrumentTransform.position = new Vector2(0.17f, -1.76f);
				break;
			}
			break;
		}
		case DecorID.STATUE:
		{
			Transform statueTransform = this.decorItemContainers[(int)category].transform;
			switch (variant)
			{
			case 0:
				statueTransform.position = new Vector2(2.92f, 1.3f);
				break;
			case 1:
				statueTransform.position = new Vector2(2.92f, 1.3f);
				break;
			case 2:
				statueTransform.position = new Vector2(2.64f, 1.47f);
				break;
			case 3:
				statueTransform.position = new Vector2(3.02f, 1.27f);
				break;
			case 4:
				statueTransform.position = new Vector2(3.02f, 1.38f);
				break;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Levels 0–1, 2 and 3–4 map to three fire heights; any other level leaves the fire where it
	/// is.
	/// </summary>
	public void SetFirePlaceFirePosition(int lvl)
	{
		switch (lvl)
		{
		case 0:
		case 1:
			this.fireplaceFire.transform.position = new Vector2(0.185f, 0.344f);
			break;
		case 2:
			this.fireplaceFire.transform.position = new Vector2(0.189f, 0.38f);
			break;
		case 3:
		case 4:
			this.fireplaceFire.transform.position = new Vector2(0.186f, 0.41f);
			break;
		}
	}

	/// <summary>
	/// The bowl grows from zero to full size over 2 seconds.
	/// </summary>
	public void FillCatFood()
	{
		this.catFood.transform.localScale = Vector3.zero;
		this.catFood.SetActive(true);
		this.catFood.transform.DOScale(Vector3.one, 2f).SetEase(Ease.InQuad);
	}

	/// <summary>
	/// The bowl drains over 10 seconds. When it finishes, the cat goes idle, its MoveToPoint
	/// coroutine starts with 11, and the bowl is hidden.
	/// </summary>
	public void EmptyCatFood()
	{
		this.catFood.transform.DOScale(Vector3.zero, 10f).SetEase(Ease.Linear).OnComplete(new TweenCallback(this.EmptyCatFoodCompleted));
	}

	private void EmptyCatFoodCompleted()
	{
		this.homeSceneController.catController.currentAction = "idle";
		this.homeSceneController.catController.StartCoroutine("MoveToPoint", 11);
		this.catFood.SetActive(false);
	}

	private void OnDecorItemUsed(object sender, int category, int variant, int prevVariant)
	{
		this.lastBuyDecorCategory = category;
	}

	/// <summary>
	/// Returns without playing if nothing is pending or a window is open; the pending category is
	/// then kept for a later call. Each child fades in and drops from 0.5 units above, with starts
	/// spaced 1/childCount seconds apart; for example, 4 children start at 0, 0.25, 0.5 and 0.75.
	/// With no children, the container itself is animated.
	/// </summary>
	public void ShowBuyDecorAnim()
	{
		if (this.lastBuyDecorCategory < 0 || Singleton<Core>.Instance.windowManager.currentActiveWindow != null)
		{
			return;
		}
		int childCount = this.decorItemContainers[this.lastBuyDecorCategory].transform.childCount;
		float delay = 0f;
		for (int i = 0; i < Mathf.Max(1, childCount); i++)
		{
			Transform transform;
			if (childCount <= 0)
			{
				transform = this.decorItemContainers[this.lastBuyDecorCategory].transform;
			}
			else
			{
				transform = this.decorItemContainers[this.lastBuyDecorCategory].transform.GetChild(i);
			}
			// Each animated transform needs a SpriteRenderer.
			SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
			spriteRenderer.DOFade(0f, 0.7f).From<Tweener>().SetDelay(delay);
			transform.DOMoveY(transform.position.y + 0.5f, 0.7f, false).From<Tweener>().SetEase(Ease.OutBack).SetDelay(delay);
			delay += 1f / (float)childCount;
		}
		this.lastBuyDecorCategory = -1;
	}
}
