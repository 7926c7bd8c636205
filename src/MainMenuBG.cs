using UnityEngine;

/// <summary>
/// Scrolls elements left by 0.01 units per frame, so speed depends on frame rate. Past x = -100 an
/// element wraps to x = +100.
/// </summary>
public class MainMenuBG : MonoBehaviour {

    public Transform[] RollingElements;
    Vector3 moveVector = new Vector3(0.01f, 0, 0);
    float snapX = 100.0f;

	void OnEnable ()
    {
        UIController.NewMenuInstantiated += OnNewMenuInstantiated;
    }

    void OnDisable()
    {
        UIController.NewMenuInstantiated -= OnNewMenuInstantiated;
    }

    void OnNewMenuInstantiated()
    {

    }

    // Update is called once per frame
    void Update () {
        foreach (var element in RollingElements)
        {
            element.transform.position -= moveVector;
            if(element.transform.position.x < -snapX)
            {
                // Setting x outright drops any overshoot below -snapX.
                element.transform.position = new Vector3(snapX, element.transform.position.y, element.transform.position.z);
            }
        }
    }
}
