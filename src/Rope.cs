/*
 * Animates a rope that extends from its parent in a thrown direction and drags back whatever
 * pullable object or enemy it hits. Throw activates it and starts growth; Update changes the
 * length each frame and, while retracting with a hooked IPullable, moves that object along with
 * the rope tip. The Length setter keeps the sprite and collider in step, and Stop deactivates the
 * rope and raises onRopeThrowEnded.
 */
using UnityEngine;

public class Rope : MonoBehaviour {

	public SimpleCommand onRopeThrowEnded;

	public float speed = 5f;

	SpriteRenderer sr;
	BoxCollider2D bc;

	bool grow;
	Direction direction;

	float _length;

	public bool ready { get; private set; }
	IPullable child;
	Vector2 childKnotDisp;
	private bool pullBack;

	void Awake() {
		sr = GetComponent<SpriteRenderer>();
		bc = GetComponent<BoxCollider2D>();
	}

	public void Throw(Direction direction, CellAdress start) {

		this.direction = direction;

		gameObject.SetActive(true);

		this.transform.rotation = Quaternion.Euler(0f, 0f, direction.ToAngle());

		this.ready = false;
		Length = 0f;
		bc.enabled = true;

		grow = true;
	}

	void Update() {
		// Clamping at zero lets retraction end exactly at 0, which triggers Stop below.
		Length = Mathf.Max(0, Length + Time.deltaTime * speed * (grow ? 1f : -1f));

		if (!grow) {
			if (child != null && child.IsDestroyed())
				child = null;

			if (child != null && pullBack) {
				bool dropChild = false;

				Vector2 pos = KnotPosition + childKnotDisp;
				// Within one unit of the parent, the child snaps to the parent position plus the
				// direction vector, with rounded coordinates, and is released.
				if (Vector3.Distance(pos, transform.parent.position) <= 1) {
					pos = transform.parent.position;
					pos += direction.ToVector();
					pos.x = Mathf.Round(pos.x);
					pos.y = Mathf.Round(pos.y);
					dropChild = true;
				}

				child.Position = pos;

				if (dropChild) {
					child.StopPull();
					child = null;
					pullBack = false;
				}
			}

			if (Length == 0)
				Stop();
		}
	}



	void Stop() {
		bc.enabled = false;
		gameObject.SetActive(false);
		ready = true;
		pullBack = false;
		child = null;

		if (onRopeThrowEnded != null)
			onRopeThrowEnded();
	}

	float Length {
		get {
			return _length;
		}
		set {
			if (_length == value)
				return;
			_length = value;

			sr.size = new Vector2(_length, sr.size.y);
			// The collider covers only the tip, at most 0.96 wide: length 2 gives offset 1.52 and
			// size 0.96.
			bc.offset = new Vector2(Mathf.Max(0, _length - 0.48f), 0f);
			bc.size = new Vector2(Mathf.Min(_length, 0.96f), sr.size.y);
		}
	}

	void OnTriggerEnter2D(Collider2D collision) {

		int layer = collision.gameObject.layer;

		if ( layer == Utils.pushableLayer ||
			 layer == Utils.enemyLayer) {
			// Disabling the collider blocks further triggers; childKnotDisp keeps the child's
			// offset from the tip fixed while it is pulled.
			grow = false;
			pullBack = true;
			bc.enabled = false;

			this.child = collision.GetComponentInParent<IPullable>();
			this.child.StartPull(this.KnotPosition, this.direction);
			this.childKnotDisp = child.Position - this.KnotPosition;

		} 
		else if (layer != Utils.itemLayer) {
			Stop();
		}

	}

	Vector2 KnotPosition {
		get {
			// The tip lies at local x equal to the length.
			return this.transform.TransformPoint(_length, 0f, 0f);
		}

	}


}
