/*
 * Runs the opening mail animation: the mail waits below the view, slides to the centre on TweenIn,
 * and opens once on the first noticeable drag. Opening plays a DOTween sequence. It fades the
 * seal, flips the cover, raises the letter and flies the photo along a curved path, sending
 * dialogue events at the start and at the end.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures.TransformGestures;

public class OpenMailController : MonoBehaviour
{
    public SpriteRenderer seal;
    public Transform coverMail;
    public Transform coverShadow;
    public Transform letter;
	public Transform photo;
	public Transform mailFrame;
	public Transform mailBack;

	TransformGesture transformGesture;
	bool opened;

	void Awake()
	{
		transformGesture = GetComponent<TransformGesture>();
		opened = false;
	}

	void OnEnable()
	{
		transformGesture.Transformed += TransformHandler;
	}

	void OnDisable()
	{
		transformGesture.Transformed -= TransformHandler;
	}

	void Start()
	{
		// Starts 6 units below its place, and TweenIn later moves it to the origin.
		transform.Translate(new Vector3(0, -6, 0));
	}

	public void TweenIn()
	{
		transform.DOMove(Vector3.zero, 1.2f).OnComplete(() => Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("mails_entered"));
	}

	void TransformHandler(object sender, System.EventArgs e)
	{
		// A drag of more than 0.005 normalised screen units in one update is enough, far less than
		// the 0.02 ThrowOnSwipe needs.
		if(Vector2.Distance(transformGesture.NormalizedScreenPosition, transformGesture.PreviousNormalizedScreenPosition) > 0.005f)
		{
			OpenMail();
		}
	}

	public void OpenMail()
	{
		// The flag makes every later drag or call a no-op.
		if(opened) return;
		opened = true;
		SoundManager.PlaySFX(SoundManager.Load("paper_open"));
		Singleton<Core>.Instance.dialogueManager.HideArrow();
		Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("seal_removed");
		// Needs an object tagged GameController that carries an OpeningSceneController.
		OpeningSceneController opController = GameObject.FindWithTag("GameController").GetComponent<OpeningSceneController>();
		opController.HideInstruction();

		Sequence s = DOTween.Sequence().SetEase(Ease.Linear);
		s.Append(seal.DOFade(0, 0.8f));
		// Scaling Y to -1 flips the cover over its pivot.
		s.Append(coverMail.transform.DOScaleY(-1, 0.8f));
		s.Join(coverShadow.transform.DOScaleY(0, 0.6f));
		// Once flipped, the cover drops to sorting order 0 so the letter shows over it.
		s.AppendCallback(() => coverMail.GetComponent<SpriteRenderer>().sortingOrder = 0);

		s.Append(letter.DOLocalMoveY(0.6f, 0.7f));

		s.Join(photo.DOScale(1.5f, 1.8f));
		s.Join(photo.DOLocalPath(new Vector3[]{new Vector2(0.8f, 1.8f), new Vector2(1.6f, -1f)}, 1.8f, PathType.CatmullRom, PathMode.Full3D));
		// The letter and photo start at 1.6 s, and the photo runs to 3.4 s, so the callback lands
		// at 2.0 s, 0.4 s into the photo's path.
		s.InsertCallback(s.Duration() - 1.4f, () => photo.GetComponent<SpriteRenderer>().sortingOrder = 10);
		s.OnComplete(() => Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("letter_opened"));
	}
}
