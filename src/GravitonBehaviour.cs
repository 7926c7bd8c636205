/*
 * Gives a ball a companion object loaded from Resources at Balls/GravitonInner, tied to it by the
 * SpringJoint2D. Every frame it cycles a colour applied to both sprites and the companion's trail,
 * and it destroys the companion with itself.
 */
using UnityEngine;

public class GravitonBehaviour : MonoBehaviour {
	
	void Start() {
		Initialize();	
	}
	void Update() {
		ColorFade();
	}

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

		// The integer overload excludes the maximum, so each channel starts between 0 and 254.
		red = Random.Range(0, 255);
		green = Random.Range(0, 255);
		blue = Random.Range(0, 255);
	}

	/// <summary>
	/// Each channel moves one step per frame and bounces between 0 and 255, so the speed depends on
	/// frame rate. For example, red at 254 going up becomes 255, exceeds 254 and turns down.
	/// </summary>
	void ColorFade() {
		if(redDirUp) {
			red++;
		} 
		else {
			red--;
		}

		if(red < 1) {
			redDirUp = true;
		} 
		else if(red > 254) {
			redDirUp = false;
		}

		if(greenDirUp) {
			green++;
		} 
		else {
			green--;
		}

		if(green < 1) {
			greenDirUp = true;
		} 
		else if(green > 254) {
			greenDirUp = false;
		}

		if(blueDirUp) {
			blue++;
		} 
		else {
			blue--;
		}

		if(blue < 1) {
			blueDirUp = true;
		} 
		else if(blue > 254) {
			blueDirUp = false;
		}

		fadeColor = new Vector4((float)red / 255, (float)green / 255, (float)blue / 255, 1);
		inner.GetComponent<TrailRenderer>().startColor = fadeColor;
		this.GetComponent<SpriteRenderer>().color = fadeColor;
		inner.GetComponent<SpriteRenderer>().color = fadeColor;
	}

	Vector4 fadeColor;
	private bool redDirUp = true;
	private int red;
	private bool greenDirUp = false;
	private int green;
	private bool blueDirUp = true;
	private int blue;
	private GameObject inner;
}
