/*
 * Turns the car's physics contacts and trigger overlaps into game events. Each frame, until it
 * succeeds, it looks up the car controller and the BoxCollider on the first child of its collider
 * parent. A contact more than half a unit from that collider's bottom face counts as a wall hit.
 * The child of the decal bounding box parent nearest the first contact decides whether the back
 * was struck. A back hit while moving with positive direction above minimumWallTapSpeed goes to
 * DriftFactor as a wall tap, and other hard wall hits raise CollisionEvent. Trigger overlaps
 * advance the waypoint target or reset the car to a fail point.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionHandler : MonoBehaviour
{
    private enum HitDirection
    {
        None,
        Top,
        Bottom,
        Forward,
        Back,
        Left,
        Right
    }

    /// <summary>
    /// Raised only for wall hits that are not on the back and whose relative velocity reaches
    /// minimumCollisionForce.
    /// </summary>
    public UnityEvent CollisionEvent;
    /// <summary>
    /// Receives the transform of the next waypoint in sibling order under the touched waypoint's
    /// parent.
    /// </summary>
    public CustomTransformEvents WaypointUpdateEvent;

    [SerializeField]
    private float minimumCollisionForce;

    private BoxCollider carCollider;
    private RCC_CarControllerV3 carController;

    /// <summary>
    /// Once true, getChasis returns at once, so the chassis collider is resolved only one time.
    /// </summary>
    private bool colliderInitialized;
    private CarDecalManager carDecalManager;
    
    /// <summary>
    /// Speed, in the controller's speed units, above which a back hit counts as a wall tap, whether
    /// or not the hit reaches minimumCollisionForce.
    /// </summary>
    private float minimumWallTapSpeed=30;

    private DriftFactor driftFactor;
    
    

    // Start is called before the first frame update
    void Start()
    {
        carDecalManager = GetComponent<CarDecalManager>();
        driftFactor = GetComponent<DriftFactor>();
    }

    void Update()
    {
        // Retried every frame until the chassis collider is found; until then OnCollisionEnter
        // treats every contact as ground and raises nothing.
        getChasis();
    }

    private void getChasis()
    {
        if (colliderInitialized)
        {
            return;
        }

        if (carController == null)
        {
            carController = GetComponent<RCC_CarControllerV3>();
        }

        if (carController != null && carCollider == null &&  carController.colliderParent!=null)
        {
            // Takes the chassis BoxCollider from the first child of colliderParent; GetChild(0)
            // throws if colliderParent has no children.
            carCollider = carController.colliderParent.transform.GetChild(0).GetComponent<BoxCollider>();
            colliderInitialized = true;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Starts as true, so a collision that arrives before the chassis collider is known is
        // treated as ground.
        bool isCollidingWithGround = true;
        bool doesCollidedSideIsBack=false;

        if (carCollider != null)
        {
            var bound = carCollider.bounds;
            var contacts = collision.contacts;
            foreach (var contact in contacts)
            {
                // World-space bottom of the chassis bounds: with center.y 1.0 and extents.y 0.6,
                // groundY is 0.4, so a contact at y 0.8 still counts as ground but one at y 1.0 is
                // a wall hit.
                var groundY = bound.center.y - bound.extents.y;

                // A single contact away from the bottom face is enough to classify the whole
                // collision as a wall hit.
                if (Mathf.Abs(contact.point.y - groundY) > 0.5f)
                {
                    isCollidingWithGround = false;
                    break;
                }
            }
            // transform
            var boundingTransformParent = carDecalManager.DecalBoundingBoxParent;

            Transform backTransformOfBoundObject = null;
            foreach (Transform boundingPart in boundingTransformParent)
            {
                // The back side is found by the exact child name "Back".
                if (boundingPart.gameObject.name.Equals("Back"))
                {
                    backTransformOfBoundObject = boundingPart;
                    break;
                }
            }

            // Seeds the search with the first child's distance; with <= that child matches its own
            // seed, and a later child at an equal distance replaces an earlier one. Only the first
            // contact point is used.
            float distance = Vector3.Distance(boundingTransformParent.GetChild(0).position, contacts[0].point);
            Transform collidedTransformOfBoundObject = null;

            foreach (Transform boundingPart in boundingTransformParent)
            {
                if (Vector3.Distance(boundingPart.position, contacts[0].point) <= distance)
                {
                    distance = Vector3.Distance(boundingPart.position, contacts[0].point);
                    collidedTransformOfBoundObject = boundingPart;
                }
            }

            // Compares by name, so any child named "Back" counts as the back side.
            if (collidedTransformOfBoundObject.gameObject.name.Equals(backTransformOfBoundObject.gameObject.name))
            {
                // in this case hit direction is back so we will set this as true
                doesCollidedSideIsBack = true;
            }
        }

        if (!isCollidingWithGround)
        {
            // Hard hits on the front or sides raise CollisionEvent; softer hits raise nothing
            // unless they are back wall taps.
            if (collision.relativeVelocity.magnitude >= minimumCollisionForce)
            {
                if (doesCollidedSideIsBack)
                {
                    // means we are taping the wall
                    if (carController.direction > 0 && carController.speed > minimumWallTapSpeed)
                    {
                        // The wall-tap check is the same in both force branches, so a back hit
                        // never raises CollisionEvent whatever its force.
                        driftFactor.DriftFailed(GameUtils.wallTapEventIndex);
                    }
                }
                else
                {
                    CollisionEvent.Invoke();
                }
            }
            else
            {
                if (doesCollidedSideIsBack)
                {
                    if (carController.direction > 0 && carController.speed > minimumWallTapSpeed)
                    {
                        driftFactor.DriftFailed(GameUtils.wallTapEventIndex);
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "waypointcollider")
        {
            var waypoint = other.GetComponent<Waypoint>();
            if (waypoint != null)
            {
                // Wraps around: with 4 waypoints under the parent, index 3 gives 3 + 1 == 4 and
                // the next is 0, while index 1 gives 2. This assumes WaypointIndex equals the
                // waypoint's sibling position.
                var nextWaypointIndex = waypoint.WaypointIndex + 1 == waypoint.transform.parent.childCount
                    ? 0
                    : waypoint.WaypointIndex + 1;

                var nextWaypoint = waypoint.transform.parent.GetChild(nextWaypointIndex);

                WaypointUpdateEvent.Invoke(nextWaypoint);
            }
        }
        else if (other.tag == "failresetpoint")
        {
            var resetPoint = other.GetComponent<FailResetPoint>();
            if (resetPoint != null)
            {
                // Needs a CarManager on the same object as this component.
                GetComponent<CarManager>().resetToFailPoint(resetPoint.getResetPoint());
            }
        }
    }

    /// <summary>
    /// Casts a ray from ObjectHit toward Object and maps the hit surface normal onto one of six
    /// axes of the hit transform. It returns None when nothing is hit or when the normal matches no
    /// axis under Vector3 equality, which only tolerates tiny differences.
    /// </summary>
    private HitDirection ReturnDirection(GameObject Object, GameObject ObjectHit)
    {
        var result = HitDirection.None;

        RaycastHit Hit;

        var Direction = (Object.transform.position - ObjectHit.transform.position).normalized;

        //Use raycasting to get the closest target
        var Ray = new Ray(ObjectHit.transform.position, Direction);

        if (Physics.Raycast(Ray, out Hit))
        {
            if (Hit.collider != null)
            {
                var normal = Hit.normal;

                normal = Hit.transform.TransformDirection(normal);

                if (normal == Hit.transform.up)
                {
                    result = HitDirection.Top;
                }
                else if (normal == -Hit.transform.up)
                {
                    result = HitDirection.Bottom;
                }
                else if (normal == Hit.transform.forward)
                {
                    result = HitDirection.Forward;
                }
                else if (normal == -Hit.transform.forward)
                {
                    result = HitDirection.Back;
                }
                else if (normal == Hit.transform.right)
                {
                    result = HitDirection.Right;
                }
                else if (normal == -Hit.transform.right)
                {
                    result = HitDirection.Left;
                }
            }
        }

        return result;
    }
}
