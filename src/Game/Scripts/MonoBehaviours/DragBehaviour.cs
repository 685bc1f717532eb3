/*
 * Lets an object be dragged in world space under the pointer, with optional axis locks, a clamp
 * box and a z offset. OnBeginDrag saves the start position, OnDrag moves the object, and OnEndDrag
 * either leaves it where it was let go or, after a failed drop with IsReturnOnFail, blocks input
 * and glides it back through MoveToPosition, which unblocks on arrival. OnSccessfullDrop and
 * OnDropFailed record the outcome that OnEndDrag reads.
 */
namespace Game.Scripts.MonoBehaviours
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class DragBehaviour : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        
        [Header("Block")]
        public bool BlockX;
        public bool BlockY;
        
        [Space(15)]
        public bool BlockByPosition;
        public Vector3 TopRightPosition;
        /// <summary>
        /// Clamp corners, used only with BlockByPosition; BottomLeft is the lower bound and
        /// TopRight the upper bound on each axis.
        /// </summary>
        public Vector3 BottomLeftPosition;

        [Space(15)] public bool ClearParent = true;
        public bool IsReturnOnFail;
        public bool IsSetParent;
        public bool BlockDrag;
        public Transform Parent;
        public DropzoneType Type;
        public bool DisableCollider = true;

        [Space(15)]
        [Header("***Events***")]
        public Vector3 DragOffset;
        public UnityEvent OnBeginDragEvent;
        public UnityEvent OnEndDragEvent;
        public UnityEvent OnSccessfullDropEvent;
        public UnityEvent OnDropFailedEvent;

        [HideInInspector]
        public Transform Transform;
        private Camera _camera;
        private Collider2D _collider2D;
        private Vector3 _dragPosition;
        private bool _isSuccessfullDrop;
        /// <summary>
        /// True while MoveToPosition runs, so OnDisable knows to release the input block that
        /// OnEndDrag set.
        /// </summary>
        private bool _isReturn;


        public bool IsDragStarted = false;
        

        private void Start()
        {
            _camera = Camera.main;
            Transform = GetComponent<Transform>();
            _collider2D = GetComponent<Collider2D>();
            _dragPosition = Transform.position;
        }

        /// <summary>
        /// When an object is disabled mid-drag, its collider comes back on, listeners still get the
        /// end event, and the drag state is reset. A return cut short still frees input.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();
            if (_isReturn)
            {
                _isReturn = false;
                GameManager.UnblockInput();
            }

            if (IsDragStarted)
            {
                _collider2D.enabled = true;
                OnEndDragEvent.Invoke();
            }
            IsDragStarted = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            
            // If input becomes blocked during a drag, the drag is ended and the object stays put.
            if (GeneralSettings.IsBlockInput || !IsDragStarted)
            {
                if (!IsDragStarted) return;
                OnEndDrag(eventData);
                return;
            }
            
            if (BlockDrag)
            {
                return;
            }

            // Example: pointer at world (2, 3), DragOffset (0.5, 0, -1) and start z 0 give (2.5,
            // 3, -1); with BlockByPosition and corners (-1, -1) and (2, 2) it becomes (2, 2, -1).
            Vector3 offset = _camera.ScreenToWorldPoint(eventData.position);

            offset.z = _dragPosition.z + DragOffset.z;
            offset.x += DragOffset.x;
            offset.y += DragOffset.y;
            if (BlockByPosition)
            {

                offset.x = Mathf.Clamp(offset.x, BottomLeftPosition.x, TopRightPosition.x);
                offset.y = Mathf.Clamp(offset.y, BottomLeftPosition.y,  TopRightPosition.y);
            }

            // Axis locks run after the clamp, so a locked axis keeps its current value even
            // outside the box.
            if (BlockX)
            {
                offset.x = Transform.position.x;
            }
            
            if (BlockY)
            {
                offset.y = Transform.position.y;
            }
            Transform.position = offset;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Cleared before the block check, so a success from an earlier drag is never carried
            // into this one.
            _isSuccessfullDrop = false;

            if (GeneralSettings.IsBlockInput)
            {
                return;
            }

            if (ClearParent)
            {
                Transform.parent = null;
            }

            if (IsSetParent)
            {
                Transform.SetParent(Parent);
            }

            if (DisableCollider)
            {
                _collider2D.enabled = false;
            }
            _dragPosition = Transform.position;
            OnBeginDragEvent.Invoke();
            // Set last, so a begin refused for blocked input leaves it false and later OnDrag and
            // OnEndDrag calls return at once.
            IsDragStarted = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!IsDragStarted)
            {
                return;
            }
            
            IsDragStarted = false;
            // Input stays blocked until MoveToPosition reaches the start position and unblocks it.
            // While input is already blocked the object stays where it was let go, since the
            // return would lift that block.
            if (!_isSuccessfullDrop && IsReturnOnFail && !GeneralSettings.IsBlockInput)
            {
                GameManager.BlockInput();
                Return();
            }           

            
            _collider2D.enabled = true;
            OnEndDragEvent.Invoke();
        }

        /// <summary>
        /// Must run before OnEndDrag to stop the return; while input is blocked it leaves the flag
        /// false.
        /// </summary>
        public void OnSccessfullDrop()
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }

            _isSuccessfullDrop = true;
            OnSccessfullDropEvent.Invoke();
        }
        
        /// <summary>
        /// Snaps back at once instead of gliding; when input is blocked or no drag runs it only
        /// clears IsDragStarted, so the following OnEndDrag returns early.
        /// </summary>
        public void OnDropFailed()
        {
            _isSuccessfullDrop = false;

            if (GeneralSettings.IsBlockInput || !IsDragStarted)
            {
                IsDragStarted = false;
                return;
            }

            if (IsReturnOnFail)
            {
                Transform.position = _dragPosition;
            }

            OnDropFailedEvent.Invoke();
        }

        public void Return()
        {
            _isReturn = true;
            StartCoroutine(MoveToPosition(_dragPosition));
        }

        /// <summary>
        /// Each step moves at most Time.deltaTime * 10 units, waits about a frame and recurses; the
        /// distance is measured before the step, and the object snaps once it is under 0.1.
        /// Example: 1 unit away at deltaTime 0.02 moves 0.2 per step, arrives on the fifth step and
        /// snaps and unblocks on the sixth.
        /// </summary>
        private IEnumerator MoveToPosition(Vector3 destination)
        {
            Vector3 currentPosition = Transform.position;
            Vector3 newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime * 10);
            Transform.position = newPosition;

            if (Vector3.Distance(currentPosition, destination) < 0.1f)
            {
                Transform.position = destination;
                _isReturn = false;
                GameManager.UnblockInput();
                yield break;
            }

            yield return new WaitForSeconds(Time.deltaTime);
            yield return MoveToPosition(destination);

        }
    }
}
