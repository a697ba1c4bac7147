/*
 * Turns touches on the owning client into turret control: each frame, Update runs
 * RotateObjectMobile unless the pointer is over UI or the game is over. A touch in the rightmost
 * quarter of the screen sets a start point on Began. While that touch moves, the turret turns by
 * the drag distance scaled by the progress-based rotation speed. Per-touch flags record whether a
 * touch began over UI and whether it moved far enough to count as a drag. A canceled touch with
 * neither flag fires at the ground point under it. Fire and the drag share the angle fields, so a
 * drag continues from the last shot's angle.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Tutorial;
using TanksMP;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
	public class TouchInput : Photon.PunBehaviour
	{
		public Player Player; // Our PlayerActor script

	    [SerializeField]
	    protected Rigidbody m_Shell;                        // Reference to the prefab the player will fire.
        protected int _groundLayerMask;                            // Mask for raycasting, only ground layers
	    [SerializeField] 
	    protected float m_XRotationFactor = 0.5f;

        /// <summary>
        /// Keyed by the touch's index in Input.touches, not by its fingerId; Awake seeds indices 0
        /// to 3.
        /// </summary>
        private Dictionary<int, bool> _dragFingers = new Dictionary<int, bool>();
        private Dictionary<int, bool> _overUiDic = new Dictionary<int, bool>();
        /// <summary>
        /// Per-frame movement in pixels, on either axis, above which a moving touch counts as a
        /// drag; with 1, a 2 px step in one frame marks it.
        /// </summary>
        public float DeltaPositionToSwipe = 1;
        // angles
        float xAngle = 0.0f;
        float xAngTemp = 0.0f;
        float yAngle = 0.0f;
        float yAngTemp = 0.0f;
        Vector3 firstpoint;
        Vector3 secondpoint;
        private float rotationZoneStartX;
        private GameManager _gameManager;
        private float _speedRotation;

        private void Awake()
        {
            _groundLayerMask = LayerMask.GetMask("Ground");
            _gameManager = GameManager.GetInstance();

            _dragFingers[0] = false;
            _dragFingers[1] = false;
            _dragFingers[2] = false;
            _dragFingers[3] = false;

            _overUiDic[0] = false;
            _overUiDic[1] = false;
            _overUiDic[2] = false;
            _overUiDic[3] = false;
        }

		private void Start()
	    {

            // Three quarters of the width: a 1920 px screen gives 1440, and only touches to its
            // right rotate the turret.
            rotationZoneStartX = Screen.width * 0.75f;
            // Read once here, so a later change in progress takes effect only on the next Start.
            _speedRotation = ProgressManager.Instance.GetTurrentRotationSpeed();
        }

		private void Update()
		{
			// Only the client that owns this photon view reads input, so other players' tanks are
			// not driven locally.
			if (!photonView.isMine)
				return;

		    if (EventSystem.current.IsPointerOverGameObject())
		        return;
		    // Retried each frame for as long as GetInstance returned null in Awake.
		    if (_gameManager == null)
		        _gameManager = GameManager.GetInstance();

		    if (_gameManager != null && _gameManager.GameOver)
		        return;

            RotateObjectMobile();
		}

        /// <summary>
        /// Reports whether any event system raycaster hits something under the mouse position.
        /// </summary>
        private bool IsPointerOverUIObject()
		{
			var eventDataCurrentPosition = new PointerEventData(EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}

        /// <summary>
        /// Fires for each newly begun touch, but stops at the first one that began over UI and
        /// skips any later touches in that frame.
        /// </summary>
        private void DoFiringInput()
		{
			for (var i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
						return;

					Fire(i);
				}
			}
		}

		/// <summary>
		/// Only a ray that hits a Ground layer collider fires; the angle ShootToPoint returns goes
		/// into both angle fields, so the next drag starts from where the turret now points.
		/// </summary>
		private void Fire(int index)
		{
			var ray = Camera.main.ScreenPointToRay(Input.GetTouch(index).position);
		    RaycastHit hit;
		    // Raycast the ground to find the target point
		    if (Physics.Raycast(ray, out hit, float.PositiveInfinity, _groundLayerMask))
					// Rotate turret to correct direction
                {
		            var angle = Player.ShootToPoint(hit.point, true);
                    yAngle = angle;
		            xAngle = angle;
		        }
		}

		/// <summary>
		/// Raises the turret-handling flag only on the frame the left button goes down, and clears
		/// it on every other frame.
		/// </summary>
		private void DoFiringInputMouse()
		{
			if(Input.GetMouseButtonDown(0))
		    {
                Player._isTurrentRotateHandle = true;
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		        RaycastHit hit;
		        // Raycast the ground to find the target point
		        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, _groundLayerMask))
		            // Rotate turret to correct direction
		            Player.ShootToPoint(hit.point, true);
		    }
		    else
		    {
		        Player._isTurrentRotateHandle = false;
		    }
		}

	    private void RotateObjectMobile()
	    {
	        for (int i = 0; i < Input.touchCount; i++)
	        {
	            Touch touch = Input.GetTouch(i);
	            if (touch.phase == TouchPhase.Began)
	            {
	                // Recorded at Began because a cancel later needs to know where the touch
	                // started, not where it is now.
	                _overUiDic[i] = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
	                // A drag that ended without a cancel must not keep the next touch from firing.
	                _dragFingers[i] = false;
	            }

	            if (touch.position.x > rotationZoneStartX)
	            {

	                if (touch.phase == TouchPhase.Began)
	                {
	                    firstpoint = touch.position;
	                    // The angles at touch start are saved so each Moved frame computes from
	                    // the total drag instead of adding up per-frame deltas.
	                    xAngTemp = xAngle;
	                    yAngTemp = yAngle;
	                }
	                if (touch.phase == TouchPhase.Moved)
	                {
	                    Player._isTurrentRotateHandle = true;
	                    secondpoint = touch.position;
	                    // Example: with speed 180 on a 1080 px tall screen, dragging 540 px up
	                    // lowers yAngle by 90 from its start value; only yAngle reaches
	                    // RotateTurret.
	                    xAngle = xAngTemp + (secondpoint.x - firstpoint.x) * _speedRotation / Screen.width;
	                    yAngle = yAngTemp - (secondpoint.y - firstpoint.y) * _speedRotation / Screen.height;
	                    Player.RotateTurret(yAngle, false);
	                    // drag is happening
	                    if (Mathf.Abs(touch.deltaPosition.x) > DeltaPositionToSwipe ||
	                        Mathf.Abs(touch.deltaPosition.y) > DeltaPositionToSwipe)
	                    {
                            // Once set, this touch no longer fires on cancel; the RotateTurret
                            // tutorial step is reported on each such frame.
                            _dragFingers[i] = true;
	                        if (_gameManager != null)
	                            _gameManager.ui.CompleteTutorialStep(TutorialStepType.RotateTurret);
	                    }
	                }
	                if (touch.phase == TouchPhase.Ended)
	                {
	                    Player._isTurrentRotateHandle = false;
	                }
	            }
	            if (touch.phase == TouchPhase.Canceled)
	            {
	                Player._isTurrentRotateHandle = false;
	                // A touch fires only if it never became a drag and did not begin over UI; both
	                // flags for the index are then cleared.
	                if (!_dragFingers[i] && !_overUiDic[i])
	                {
	                    Fire(i);
	                    if (_gameManager != null)
	                        _gameManager.ui.CompleteTutorialStep(TutorialStepType.UseBooster);
	                }
	                _dragFingers[i] = false;
	                _overUiDic[i] = false;
	            }
	        }
	    }

        private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	    {

	    }
    }
}
