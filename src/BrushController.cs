/*
 * Lets the player pick one of three ink colours or a camera mode from buttons, and turns
 * single-touch drags into LineRenderer strokes that spend ink by the world distance drawn.
 * GameView button events and TouchController touch events drive every method here. Each scene load
 * with a build index above zero refills the ink from brushesPerLevel and, on a level change,
 * selects the first colour that has ink. A stroke's points collect in newLine and are copied into
 * the newest LineRenderer and its EdgeCollider2D. The stroke stops at a collider whose name lacks
 * "Brush" and "Gravity", when ink runs out, or when the touch ends, and finished magenta strokes
 * become physics bodies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Brush selection, ink bookkeeping and stroke building share the static brushState, so other code
/// reads the current mode through GetBrushState.
/// </summary>
public class BrushController : MonoBehaviour {

    /// <summary>
    /// Assigned in Start only while still null, so a second controller leaves it pointing at the
    /// first one.
    /// </summary>
    public static BrushController instance = null;

    public enum BrushState { CAMERA, CYAN, MAGENTA, GREEN }

    /// <summary>
    /// Raised on each refill from brushesPerLevel with the three new amounts.
    /// </summary>
    public delegate void BrushAmountReset(float cyan, float magenta, float green);
    public static event BrushAmountReset OnBrushAmountReset;

    /// <summary>
    /// Each colour event carries the amount left after an accepted move, which can be negative
    /// because ink is checked before it is subtracted.
    /// </summary>
    public delegate void BrushAmountUpdate(float newAmount);
    public static event BrushAmountUpdate OnCyanBrushChange;
    public static event BrushAmountUpdate OnMagentaBrushChange;
    public static event BrushAmountUpdate OnGreenBrushChange;

    /// <summary>
    /// Raised on every accepted move step outside camera mode, not once per stroke.
    /// </summary>
    public delegate void DrawingBeganAction();
    public static event DrawingBeganAction OnDrawingBegan;

    public Camera mainCamera;

    public GameObject cyanBrushPrefab;
    public GameObject magentaBrushPrefab;
    public GameObject greenBrushPrefab;

    public GameObject cyanBrushButton;
    public GameObject magentaBrushButton;
    public GameObject greenBrushButton;

    public RectTransform cyanBrushFill;
    public RectTransform magentaBrushFill;
    public RectTransform greenBrushFill;

    /// <summary>
    /// Selecting a brush shifts its fill down by this much relative to where it is;
    /// SetBrushButtonsInteractable puts it back at the y stored from Start.
    /// </summary>
    private float brushFillDownMovement = -3.2f;
    /// <summary>
    /// The selected button's label is set to this y; deselected labels go to y 3.
    /// </summary>
    private float brushButtonTextDownMovement = -6f;
    /// <summary>
    /// Captured in Start and used only as reset targets, so they must be read before any selection
    /// moves a fill.
    /// </summary>
    private Vector3 cyanOrigFillPos;
    private Vector3 greenOrigFillPos;
    private Vector3 magentaOrigFillPos;
    public static BrushState GetBrushState {
        get { return brushState; }
    }
    /// <summary>
    /// Starting amounts until a level load overwrites them from brushesPerLevel.
    /// </summary>
    private float cyanAmount = 100.0f;
    private float magentaAmount = 60.0f;
    private float greenAmount = 40.0f;
    private Color origColor = new Color(99.0f/255.0f, 172.0f/255.0f, 229.0f/255.0f);
    private Color selectedColor = new Color(42.0f/255.0f, 77.0f/255.0f, 105.0f/255.0f);

    public Vector3 CurrentBrushAmounts
    {
        get { return new Vector3(cyanAmount, magentaAmount, greenAmount); }
    }

    /// <summary>
    /// Static, so it defaults to CAMERA, the first enum value, until a brush is selected.
    /// </summary>
    private static BrushState brushState;

    /// <summary>
    /// Build index of the last loaded scene, starting at 0; reloading the same level refills ink
    /// but keeps the current brush.
    /// </summary>
    private int currentLevelIndex;
    /// <summary>
    /// Indexed by scene build index, with x cyan, y magenta and z green; entry 0 is never read
    /// because build index 0 is skipped.
    /// </summary>
    public Vector3[] brushesPerLevel;

    /// <summary>
    /// OnDisable removes exactly these handlers, so the static events stop calling a disabled
    /// controller.
    /// </summary>
    void OnEnable()
    {
        GameView.CyanBrushClicked += OnCyanClicked;
        GameView.MagentaBrushClicked += OnMagentaClicked;
        GameView.GreenBrushClicked += OnGreenClicked;
        GameView.CameraBrushClicked += OnCameraClicked;
        TouchController.OnSingleTouchBegan += OnSingleTouchBegan;
        TouchController.OnSingleTouchMoved += OnSingleTouchMoved;
        TouchController.OnSingleTouchEnded += OnSingleTouchEnded;
        SceneManager.sceneLoaded += OnNewSceneLoaded;
    }

    void OnDisable()
    {
        GameView.CyanBrushClicked -= OnCyanClicked;
        GameView.MagentaBrushClicked -= OnMagentaClicked;
        GameView.GreenBrushClicked -= OnGreenClicked;
        GameView.CameraBrushClicked -= OnCameraClicked;
        TouchController.OnSingleTouchBegan -= OnSingleTouchBegan;
        TouchController.OnSingleTouchMoved -= OnSingleTouchMoved;
        TouchController.OnSingleTouchEnded -= OnSingleTouchEnded;
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
    }

    void Start()
    {
        if (instance == null)
            instance = this;

        cyanOrigFillPos = cyanBrushFill.localPosition;
        magentaOrigFillPos = magentaBrushFill.localPosition;
        greenOrigFillPos = greenBrushFill.localPosition;
    }

    void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode)
    {
        // Build index 0 gets no refill; loading index 3 reads brushesPerLevel[3].
        if (newScene.buildIndex > 0)
        {
            cyanAmount = brushesPerLevel[newScene.buildIndex].x;
            magentaAmount = brushesPerLevel[newScene.buildIndex].y;
            greenAmount = brushesPerLevel[newScene.buildIndex].z;

            if (OnBrushAmountReset != null) OnBrushAmountReset(cyanAmount, magentaAmount, greenAmount);

            // On a new level, cyan is chosen if it has ink, else magenta, else green; if all three
            // are empty, OnGreenClicked only plays the empty-brush flash.
            if (currentLevelIndex != newScene.buildIndex)
            {
                if (cyanAmount > 0)
                    OnCyanClicked();
                else if (magentaAmount > 0)
                    OnMagentaClicked();
                else
                    OnGreenClicked();            
            }
        }

        currentLevelIndex = newScene.buildIndex;
    }

    /// <summary>
    /// Raises all three buttons: interactable, label at y 3 and fill at its original y. Tints are
    /// untouched, so a camera click keeps the last brush's tint.
    /// </summary>
    void SetBrushButtonsInteractable()
    {
        cyanBrushButton.GetComponent<Button>().interactable = true;
        magentaBrushButton.GetComponent<Button>().interactable = true;
        greenBrushButton.GetComponent<Button>().interactable = true;

        cyanBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(cyanBrushButton.transform.GetChild(0).localPosition.x, 3f, 0f);
        magentaBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(magentaBrushButton.transform.GetChild(0).localPosition.x, 3f, 0f);
        greenBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(greenBrushButton.transform.GetChild(0).localPosition.x, 3f, 0f);

        cyanBrushFill.localPosition = new Vector3(cyanBrushFill.localPosition.x, cyanOrigFillPos.y, cyanOrigFillPos.z);
        magentaBrushFill.localPosition = new Vector3(magentaBrushFill.localPosition.x, magentaOrigFillPos.y, magentaOrigFillPos.z);
        greenBrushFill.localPosition = new Vector3(greenBrushFill.localPosition.x, greenOrigFillPos.y, greenOrigFillPos.z);
    }

    /// <summary>
    /// In camera mode OnSingleTouchBegan does nothing, so no stroke can start.
    /// </summary>
    void OnCameraClicked()
    {
        brushState = BrushState.CAMERA;
        SetBrushButtonsInteractable();
    }

    /// <summary>
    /// Selecting with ink left resets every button first, because the fill shift is relative and
    /// would otherwise pile up on repeated selection. The button is then disabled so it cannot be
    /// clicked again while selected; with no ink it only flashes.
    /// </summary>
    void OnCyanClicked()
    {
        if (cyanAmount > 0.0f)
        {
            brushState = BrushState.CYAN;
            SetBrushButtonsInteractable();

            magentaBrushButton.GetComponent<Image>().color = origColor;
            greenBrushButton.GetComponent<Image>().color = origColor;
            cyanBrushButton.GetComponent<Image>().color = selectedColor;

            cyanBrushButton.GetComponent<Button>().interactable = false;
            cyanBrushFill.localPosition += new Vector3(0f, brushFillDownMovement, 0f);
            cyanBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(cyanBrushButton.transform.GetChild(0).localPosition.x, brushButtonTextDownMovement, 0f);
        }
        else
        {
            StartCoroutine(EmptyBrushIndicator(BrushState.CYAN));
        }
    }

    /// <summary>
    /// Same sequence as OnCyanClicked for the magenta button, fill and amount.
    /// </summary>
    void OnMagentaClicked()
    {
        if (magentaAmount > 0.0f)
        {
            brushState = BrushState.MAGENTA;
            SetBrushButtonsInteractable();

            cyanBrushButton.GetComponent<Image>().color = origColor;
            greenBrushButton.GetComponent<Image>().color = origColor;
            magentaBrushButton.GetComponent<Image>().color = selectedColor;

            magentaBrushButton.GetComponent<Button>().interactable = false;
            magentaBrushFill.localPosition += new Vector3(0f, brushFillDownMovement, 0f);
            magentaBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(magentaBrushButton.transform.GetChild(0).localPosition.x, brushButtonTextDownMovement, 0f);
        }
        else
        {
            StartCoroutine(EmptyBrushIndicator(BrushState.MAGENTA));
        }
            
    }

    /// <summary>
    /// Same sequence as OnCyanClicked for the green button, fill and amount.
    /// </summary>
    void OnGreenClicked()
    {
        if (greenAmount > 0.0f)
        {
            brushState = BrushState.GREEN;
            SetBrushButtonsInteractable();

            cyanBrushButton.GetComponent<Image>().color = origColor;
            magentaBrushButton.GetComponent<Image>().color = origColor;
            greenBrushButton.GetComponent<Image>().color = selectedColor;

            greenBrushButton.GetComponent<Button>().interactable = false;
            greenBrushFill.localPosition += new Vector3(0f, brushFillDownMovement, 0f);
            greenBrushButton.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(greenBrushButton.transform.GetChild(0).localPosition.x, brushButtonTextDownMovement, 0f);
        }
        else
        {
            StartCoroutine(EmptyBrushIndicator(BrushState.GREEN));
        }
    }

    /// <summary>
    /// World-space points of the stroke being drawn.
    /// </summary>
    private List<Vector3> newLine = new List<Vector3>();
    /// <summary>
    /// One renderer per stroke that reached two points; the last entry is always the current
    /// stroke, and entries are only added.
    /// </summary>
    private List<LineRenderer> lineRendererObjects = new List<LineRenderer>();

    /// <summary>
    /// Screen position of the previous move event at depth 10, used as the blocked end when
    /// searching for a boundary point.
    /// </summary>
    private Vector3 previousScreenPos = Vector3.zero;
    /// <summary>
    /// Moves shorter than this world distance are ignored without updating oldWorldPos, so small
    /// moves add up until one step exceeds it.
    /// </summary>
    public float touchTreshold = 0.1f;

    private bool newLineStarted = false; //begins when valid line starts
    private bool newLineValid = false; //set true when instantiated
    private bool newLineInstantiated = false; //instantiated as new line game object

    /// <summary>
    /// Set when the touch begins on a blocking collider, so drawing waits until the finger leaves
    /// it.
    /// </summary>
    private bool firstTouchStartedOnCollider = false;

    /// <summary>
    /// Last accepted world point; Vector3.zero marks it as unset for DistanceBetweenTouches.
    /// </summary>
    private Vector3 oldWorldPos;

    /// <summary>
    /// Clearing oldWorldPos makes the first move only seed the distance origin. A ray with zero
    /// direction tests what sits under the point, and any collider whose name lacks "Brush" and
    /// "Gravity" cancels the stroke begun by StartNewLine.
    /// </summary>
    void OnSingleTouchBegan(Vector3 touchPosition)
    {
        if (brushState != BrushState.CAMERA)
        {
            oldWorldPos = Vector3.zero;
            previousScreenPos = new Vector3(touchPosition.x, touchPosition.y, 10f);
            StartNewLine();
            Vector3 touchScreenPos = mainCamera.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 10f));
            RaycastHit2D hitInfo = Physics2D.Raycast(touchScreenPos, Vector2.zero);
            
            if (hitInfo && !hitInfo.collider.name.Contains("Brush") && !hitInfo.collider.name.Contains("Gravity"))
            {
                newLineStarted = false;
                firstTouchStartedOnCollider = true;
            }
        }
    }

    //version 2 to draw start of hovered can start in empty space and end hovered behind marble play system
    //still possibly leaving a gap but size is lot smaller and usually not visible during our short fade
    Vector3 ApproximateDrawStart(Vector3 firstAllowedPoint, Vector3 notAllowedPoint)
    {
        // Takes the screen midpoint; if it is free it is returned, otherwise the search repeats
        // toward firstAllowedPoint. With allowed (100,100) and blocked (140,100), (120,100) is
        // tested, then (110,100).
        Vector3 potentiallyNewPoint = new Vector3((firstAllowedPoint.x + notAllowedPoint.x) / 2f, (firstAllowedPoint.y + notAllowedPoint.y) / 2f, 10f);

        Vector3 touchScreenPos = mainCamera.ScreenToWorldPoint(potentiallyNewPoint);
        RaycastHit2D hitInfo = Physics2D.Raycast(touchScreenPos, Vector2.zero);

        if (!hitInfo || hitInfo.collider.name.Contains("Brush") || hitInfo.collider.name.Contains("Gravity"))
        {
            return potentiallyNewPoint;
        }

        return ApproximateDrawStart(firstAllowedPoint, potentiallyNewPoint);
    }

    Vector3 ApproximateDrawEnd(Vector3 lastAllowedPoint, Vector3 notAllowedPoint)
    {
        // Tests the first midpoint itself and continues any further search through
        // ApproximateDrawStart.
        Vector3 hoverPoint = new Vector3((lastAllowedPoint.x + notAllowedPoint.x) / 2f, (lastAllowedPoint.y + notAllowedPoint.y) / 2f, 10f);

        Vector3 touchScreenPos = mainCamera.ScreenToWorldPoint(hoverPoint);
        RaycastHit2D hitInfo = Physics2D.Raycast(touchScreenPos, Vector2.zero);

        if (!hitInfo || hitInfo.collider.name.Contains("Brush") || hitInfo.collider.name.Contains("Gravity"))
        {
            return hoverPoint;
        }

        return ApproximateDrawStart(lastAllowedPoint, hoverPoint);
    }

    void OnSingleTouchMoved(Vector3 touchPosition)
    {

        // When a touch that began on a collider first reaches free space, drawing starts and the
        // method recurses with a boundary point between this event and the previous one, so the
        // stroke begins near the collider edge before this event's point is handled.
        if (firstTouchStartedOnCollider)
        {
            Vector3 touchScreenPos = new Vector3(touchPosition.x, touchPosition.y, 10f);
            Vector3 previousWorldPos = mainCamera.ScreenToWorldPoint(touchScreenPos);
            RaycastHit2D hitInfo = Physics2D.Raycast(previousWorldPos, Vector2.zero);

            if (!hitInfo || hitInfo.collider.name.Contains("Brush") || hitInfo.collider.name.Contains("Gravity"))
            {
                newLineStarted = true;
                firstTouchStartedOnCollider = false;
                OnSingleTouchMoved(ApproximateDrawStart(touchScreenPos, previousScreenPos));
            }

        }

        if (newLineStarted)
        {
            // The world distance since the last accepted point; it is both the ink spent and the
            // drawing volume.
            float moveDistance = DistanceBetweenTouches(touchPosition);
            // A step that is not longer than touchTreshold does nothing here.
            if (moveDistance > touchTreshold)
            {

                // Only accepted steps move the distance origin.
                oldWorldPos = mainCamera.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 10f));
                AudioController.Instance.SetDrawingSound(true);
                AudioController.Instance.SetDrawingVolume(moveDistance);

                if (brushState != BrushState.CAMERA)
                    if (OnDrawingBegan != null) OnDrawingBegan();

                bool valid = false;

                // Ink is checked before subtraction, so the last step can overdraw: 0.05 left and
                // a 0.3 step leaves -0.25, and the next step fails.
                if (brushState == BrushState.CYAN)
                {
                    if (cyanAmount > 0.0f)
                    {
                        valid = true;
                        cyanAmount -= moveDistance;
                        if (OnCyanBrushChange != null) OnCyanBrushChange(cyanAmount);
                        
                    }
                }
                else if (brushState == BrushState.MAGENTA)
                {
                    if (magentaAmount > 0.0f)
                    {
                        valid = true;
                        magentaAmount -= moveDistance;
                        if (OnMagentaBrushChange != null) OnMagentaBrushChange(magentaAmount);
                    }
                }
                else if (brushState == BrushState.GREEN)
                {
                    if (greenAmount > 0.0f)
                    {
                        valid = true;
                        greenAmount -= moveDistance;
                        if (OnGreenBrushChange != null) OnGreenBrushChange(greenAmount);
                    }
                }


                if (valid)
                {
                    // Each new point is tested; landing on a blocking collider ends the stroke
                    // without storing the point, and a magenta stroke with a renderer becomes a
                    // physics body.
                    RaycastHit2D hitRayBrush = Physics2D.Raycast(oldWorldPos, Vector2.zero);
                    if (hitRayBrush && !hitRayBrush.collider.name.Contains("Brush") && !hitRayBrush.collider.name.Contains("Gravity"))
                    {
                        newLineStarted = false;
                        if (brushState == BrushState.MAGENTA && newLineValid)
                        {
                            AddPhysicsToCurrentLine();
                        }
                        AudioController.Instance.SetDrawingSound(false);
                    }
                    else
                    {
                        newLine.Add(oldWorldPos);
                        // A renderer is created only once two points exist, so one-point strokes
                        // leave no object.
                        if (newLine.Count > 1)
                        {
                            if (!newLineInstantiated)
                            {
                                newLineValid = true;
                                GameObject newObject = null;
                                if (brushState == BrushState.CYAN)
                                {
                                    newObject = Instantiate(cyanBrushPrefab);
                                }
                                else if (brushState == BrushState.MAGENTA)
                                {
                                    newObject = Instantiate(magentaBrushPrefab);
                                }
                                else if (brushState == BrushState.GREEN)
                                {
                                    newObject = Instantiate(greenBrushPrefab);
                                }

                                newLineInstantiated = true;

                                lineRendererObjects.Add(newObject.GetComponent<LineRenderer>());
                            }

                            // The whole point list is rewritten every step, and the edge collider
                            // gets the same points without z.
                            lineRendererObjects[lineRendererObjects.Count - 1].positionCount = newLine.Count;
                            lineRendererObjects[lineRendererObjects.Count - 1].SetPositions(newLine.ToArray());
                            lineRendererObjects[lineRendererObjects.Count - 1].GetComponent<EdgeCollider2D>().points = Get2DVectorArray(newLine.ToArray());

                        }
                    }
                }
                else
                {
                    // Reached when the current brush has no ink: the stroke ends, and the button
                    // flash shows which brush ran dry.
                    newLineStarted = false;
                    if (brushState == BrushState.MAGENTA && newLineValid)
                    {
                        AddPhysicsToCurrentLine();
                    }

                    if (brushState == BrushState.CYAN && cyanAmount <= 0.0f)
                    {
                        StartCoroutine(EmptyBrushIndicator(BrushState.CYAN));
                    }
                    else if (brushState == BrushState.GREEN && greenAmount <= 0.0f)
                    {
                        StartCoroutine(EmptyBrushIndicator(BrushState.GREEN));
                    }
                    else if (brushState == BrushState.MAGENTA && magentaAmount <= 0.0f)
                    {
                        StartCoroutine(EmptyBrushIndicator(BrushState.MAGENTA));
                    }

                    AudioController.Instance.SetDrawingSound(false);
                }
            }

        }
        else
        {
            // No stroke is active, so a touch that reaches free space with ink left starts a fresh
            // stroke, seeded at this point and extended toward a boundary point between this event
            // and the previous one.
            Vector3 touchScreenPos = new Vector3(touchPosition.x, touchPosition.y, 10f);
            oldWorldPos = mainCamera.ScreenToWorldPoint(touchScreenPos);
            RaycastHit2D hitInfo = Physics2D.Raycast(oldWorldPos, Vector2.zero);

            if (!hitInfo || hitInfo.collider.name.Contains("Brush") || hitInfo.collider.name.Contains("Gravity"))
            {
                if ((brushState == BrushState.CYAN && cyanAmount > 0.0f) ||
                    (brushState == BrushState.MAGENTA && magentaAmount > 0.0f) ||
                    (brushState == BrushState.GREEN && greenAmount > 0.0f))
                {
                    newLineStarted = true;
                    newLineValid = false;
                    newLineInstantiated = false;

                    firstTouchStartedOnCollider = false;
                    newLine.Clear();
                    //^ clearing because touch reset to this point and one marker might be behind other

                    OnSingleTouchMoved(ApproximateDrawStart(touchScreenPos, previousScreenPos));
                }
            }
        }
        // Recorded on every event, blocked or not, so boundary searches always span the last two
        // events.
        previousScreenPos = new Vector3(touchPosition.x, touchPosition.y, 10f);
    }

    /// <summary>
    /// Marks a stroke as active immediately; OnSingleTouchBegan cancels it if the touch began on a
    /// blocking collider.
    /// </summary>
    void StartNewLine()
    {
        newLineStarted = true;
        newLineValid = false;
        newLineInstantiated = false;

        firstTouchStartedOnCollider = false;
        newLine.Clear();
    }

    /// <summary>
    /// Lifting the finger finishes the stroke; only magenta strokes that got a renderer gain
    /// physics, while cyan and green keep their edge colliders.
    /// </summary>
    void OnSingleTouchEnded(Vector3 touchPosition)
    {
        if (newLineStarted)
        {
            newLineStarted = false;
            if (brushState == BrushState.MAGENTA && newLineValid)
            {
                AddPhysicsToCurrentLine();
            }

            AudioController.Instance.SetDrawingSound(false);
        }
    }

    /// <summary>
    /// Enlarges the button by 10% and tints it red for 0.1 s, then plays the empty sound; a CAMERA
    /// argument matches no branch and only plays the sound.
    /// </summary>
    IEnumerator EmptyBrushIndicator(BrushState usedBrush)
    {
        if (usedBrush == BrushState.CYAN)
        {
            // Scale is multiplied then divided back after 0.1 s, so overlapping flashes still
            // return to the original size; a flash that started on red leaves the colour to the
            // earlier flash's restore.
            cyanBrushButton.transform.localScale *= 1.1f;
            Color lastColor = cyanBrushButton.GetComponent<Image>().color;
            cyanBrushButton.GetComponent<Image>().color = Color.red;
            yield return new WaitForSeconds(0.1f);
            cyanBrushButton.transform.localScale /= 1.1f;
            if (lastColor != Color.red) cyanBrushButton.GetComponent<Image>().color = lastColor;
        }
        else if (usedBrush == BrushState.GREEN)
        {
            greenBrushButton.transform.localScale *= 1.1f;
            Color lastColor = greenBrushButton.GetComponent<Image>().color;
            greenBrushButton.GetComponent<Image>().color = Color.red;
            yield return new WaitForSeconds(0.1f);
            greenBrushButton.transform.localScale /= 1.1f;
            if (lastColor != Color.red) greenBrushButton.GetComponent<Image>().color = lastColor;
        }
        else if (usedBrush == BrushState.MAGENTA)
        {
            magentaBrushButton.transform.localScale *= 1.1f;
            Color lastColor = magentaBrushButton.GetComponent<Image>().color;
            magentaBrushButton.GetComponent<Image>().color = Color.red;
            yield return new WaitForSeconds(0.1f);
            magentaBrushButton.transform.localScale /= 1.1f;
            if (lastColor != Color.red) magentaBrushButton.GetComponent<Image>().color = lastColor;
        }

        // Played after the flash, found through FindObjectOfType rather than
        // AudioController.Instance.
        FindObjectOfType<AudioController>().PlayBrushEmptySound();
    }

    /// <summary>
    /// Works on the newest renderer, which exists because callers require newLineValid. The edge
    /// collider's points become a closed polygon sharing its physics material, the edge collider is
    /// then removed, and the line is coloured magenta.
    /// </summary>
    void AddPhysicsToCurrentLine()
    {
        Rigidbody2D newRigidbody = lineRendererObjects[lineRendererObjects.Count - 1].gameObject.AddComponent<Rigidbody2D>();
        // Uses the x and y of the renderer's bounds centre.
        newRigidbody.centerOfMass = new Vector2(lineRendererObjects[lineRendererObjects.Count - 1].bounds.center.x, lineRendererObjects[lineRendererObjects.Count - 1].bounds.center.y);
        // Mass is then derived from the attached colliders' area and density.
        newRigidbody.useAutoMass = true;

        EdgeCollider2D ec = lineRendererObjects[lineRendererObjects.Count - 1].GetComponent<EdgeCollider2D>();
        PolygonCollider2D pc = ec.gameObject.AddComponent<PolygonCollider2D>();
        pc.sharedMaterial = ec.sharedMaterial;

        Vector2[] colliderPoints = CreatePolyVector2(ec.points);
        pc.points = colliderPoints;
        pc.pathCount = 1;
        pc.SetPath(0, colliderPoints);
        newRigidbody.GetComponent<LineRenderer>().startColor = Color.magenta;
        newRigidbody.GetComponent<LineRenderer>().endColor = Color.magenta;

        Destroy(ec);
    }

    /// <summary>
    /// Offsets each point 0.1 to both sides of its segment direction, the last point using the
    /// previous segment. Points (0,0),(1,0) give (0,0.1),(1,0.1),(1,-0.1),(0,-0.1): one side
    /// forward, the other back. At least two points are needed, which callers guarantee.
    /// </summary>
    Vector2[] CreatePolyVector2(Vector2[] edgePoints)
    {
        Vector2[] topVerts = new Vector2[edgePoints.Length * 2];
        Vector2 dir;

        float linewidth = 0.1f;
        for (int i = 0; i < edgePoints.Length; i++)
        {
            if (i < edgePoints.Length - 1)
            {
                dir = edgePoints[i] - edgePoints[i + 1];
            }
            else
            {
                dir = edgePoints[i - 1] - edgePoints[i];
            }

            dir.Normalize();
            dir = dir * linewidth;

            topVerts[i] = edgePoints[i] + new Vector2(dir.y, -dir.x);
            // The back side is filled from the end of the array, so point i is offset with its own
            // direction.
            topVerts[edgePoints.Length * 2 - 1 - i] = edgePoints[i] + new Vector2(-dir.y, dir.x);
        }

        return topVerts;
    }

    /// <summary>
    /// Keeps x and y and drops z for 2D collider points.
    /// </summary>
    Vector2[] Get2DVectorArray(Vector3[] v3)
    {
        Vector2[] v2 = new Vector2[v3.Length];

        for (int i = 0; i < v3.Length; i++)
        {
            v2[i] = new Vector2(v3[i].x, v3[i].y);
        }

        return v2;
    }

    /// <summary>
    /// Converts the touch at depth 10 and returns the planar world distance from oldWorldPos; (0,0)
    /// to (0.3,0.4) gives 0.5. If oldWorldPos is zero it is set to this point and 0 is returned, so
    /// a real point at the world origin also counts as unset.
    /// </summary>
    float DistanceBetweenTouches(Vector3 newTouch)
    {
        bool initiate = false;
        Vector3 newWorldTouch = mainCamera.ScreenToWorldPoint(new Vector3(newTouch.x, newTouch.y, 10.0f));
        if (oldWorldPos == Vector3.zero)
        {
            initiate = true;
            oldWorldPos = newWorldTouch;
        }

        float distanceBetweenTouches = Mathf.Sqrt((newWorldTouch.x - oldWorldPos.x) * (newWorldTouch.x - oldWorldPos.x) + (newWorldTouch.y - oldWorldPos.y) * (newWorldTouch.y - oldWorldPos.y));
        if (initiate) return 0.0f;
        return distanceBetweenTouches;
    }


}
