using System;
using System.Windows;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Models.MouseBehavior
{
    /// <summary>
    /// 상태 생성에 필요한 데이터들
    /// </summary>
    public class MouseBehaviorStateParameter : IMouseBehaviorStateParameter
    {
        #region Constructors

        public MouseBehaviorStateParameter()
        {
            this.Dragging = false;

            this.StartingPointObject = null;

            this.HandleIndex = 0;

            this.IsSelectedObject = false;

            this.OldObject = null;

            this.MovedObject = false;

            this.IsAltKey = false;

            this.IsControlKey = false;

            this.IsShiftKey = false;

            this.IsSpaceKey = false;

            // The Is*KeyDragging flags are refreshed on each move, while the Is*Key flags keep the
            // state the keys were in at the press.
            this.IsAltKeyDragging = false;

            this.IsControlKeyDragging = false;

            this.IsShiftKeyDragging = false;

            this.IsSpaceKeyDragging = false;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 클릭한 지점. 좌표.
        /// </summary>
        public Point ClickPoint
        {
            get;
            set;
        }

        /// <summary>
        /// 메타 명령어스택에 적재될 명령어 이름
        /// </summary>
        public string DisplayKey
        {
            get;
            set;
        }

        /// <summary>
        /// 드래그 중인지 여부
        /// </summary>
        public bool Dragging
        {
            get;
            set;
        }

        /// <summary>
        /// 포인트 드래그 중인 지점. 좌표.
        /// </summary>
        public Point DragPoint
        {
            get;
            set;
        }

        /// <summary>
        /// 선택된 오브젝트 포인트 수정 끝 핸들 index
        /// </summary>
        public int EndHandleIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 선택된 오브젝트 포인트 수정 핸들 index
        /// </summary>
        public int HandleIndex
        {
            get;
            set;
        }

        public bool IsAltKey
        {
            get;
            set;
        }

        public bool IsControlKey
        {
            get;
            set;
        }

        /// <summary>
        /// 시작 시점의 startingPointObject 선택된 오브젝트인지 여부
        /// </summary>
        public bool IsSelectedObject
        {
            get;
            set;
        }

        public bool IsShiftKey
        {
            get;
            set;
        }

        public bool IsSpaceKey
        {
            get;
            set;
        }

        /// <summary>
        /// 선택 오브젝트가 바뀜. 선택 오브젝트를 Dragging 시작 전에 변경해야할 때 oldObject는 기존 Object 가됨
        /// </summary>
        public bool MovedObject
        {
            get;
            set;
        }

        /// <summary>
        /// 선택 업무가 바뀌면 기존 선택 업무가 됨
        /// </summary>
        public object OldObject
        {
            get;
            set;
        }

        /// <summary>
        /// DragPoint 등 연산 시 세부 기능에 대한 구분을 위한 필요한 키. HandleIndex, BackwardLink, ForwardLink, None 등
        /// </summary>
        public string Operation
        {
            get;
            set;
        }

        /// <summary>
        /// 클릭된 지점에 있는 보이주얼 객체
        /// </summary>
        public object StartingPointObject
        {
            get;
            set;
        }

        public bool IsAltKeyDragging { get; set; }

        public bool IsControlKeyDragging { get; set; }

        public bool IsShiftKeyDragging { get; set; }

        public bool IsSpaceKeyDragging { get; set; }

        #endregion Properties
    }
}
