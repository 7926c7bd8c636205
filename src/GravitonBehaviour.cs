using UnityEngine;

public class GravitonBehaviour : MonoBehaviour {
	
	/// <summary>
	/// Spawns a separate inner body tied to this one by the SpringJoint2D and gives both one
	/// shifting colour.
	/// </summary>
	void Start() {
		Initialize();	
	}
	void Update() {
		ColorFade();
	}

	/// <summary>
	/// The inner object is not a child of this one, so it has to be destroyed here.
	/// </summary>
	void OnDestroy() {
		if(inner != null) {
			Destroy(inner);
		}
	}

	void Initialize() {
		inner = Instantiate(Resources.Load("Balls/GravitonInner") as GameObject);
		if(inner != null) {
			inner.transform.position = this.transform.position;
			inner.transform.rotation = this.transform.rotation;
			this.GetComponent<SpringJoint2D>().connectedBody = inner.GetComponent<Rigidbody2D>();
		}

		a = Random.Range(0, 255);
		b = Random.Range(0, 255);
		c = Random.Range(0, 255);
	}

	/// <summary>
	/// Each channel moves by 1 per frame and turns at the ends, bouncing between 0 and 255. At 60
	/// fps a full sweep takes about 4 seconds.
	/// </summary>
	void ColorFade() {
		if(aDirUp) {
			a++;
		} 
		else {
			a--;
		}

		if(a < 1) {
			aDirUp = true;
		} 
		else if(a > 254) {
			aDirUp = false;
		}

		if(bDirUp) {
			b++;
		} 
		else {
			b--;
		}

		if(b < 1) {
			bDirUp = true;
		} 
		else if(b > 254) {
			bDirUp = false;
		}

		if(cDirUp) {
			c++;
		} 
		else {
			c--;
		}

		if(c < 1) {
			cDirUp = true;
		} 
		else if(c > 254) {
			cDirUp = false;
		}

		fadeColor = new Vector4((float)a / 255, (float)b / 255, (float)c / 255, 1);
		// Needs inner; if the resource failed to load this throws each frame.
		inner.GetComponent<TrailRenderer>().startColor = fadeColor;
		this.GetComponent<SpriteRenderer>().color = fadeColor;
		inner.GetComponent<SpriteRenderer>().color = fadeColor;
	}

	Vector4 fadeColor;
	private bool aDirUp = true;
	private int a;
	private bool bDirUp = false;
	private int b;
	private bool cDirUp = true;
	private int c;
	private GameObject inner;
}
