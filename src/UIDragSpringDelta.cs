/*
 * Turns drag deltas into a decaying momentum vector and reports it through OnDragDelegate each
 * frame until it settles to zero.
 */
using UnityEngine;
using System;
/// <summary>
/// 中文: 类似于UIDragScrollView的功能, 但是该组件会依据拖动距离, 移动目标单位(总是会返回中心位置)
/// 使用方法：直接将此代码拉到一个你想要拖动的panel上面，让其控制panel的敏感度
/// </summary>

public class UIDragSpringDelta : MonoBehaviour
{
	public Vector2 scale = Vector2.one;  //敏感度
	public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;  //Inertia 呆滞效果
	public bool smoothDragStart = true;  //拖动是否使用平滑度
	public float momentumAmount = 35f;
	public Action<Vector2> OnDragDelegate;//回调事件

	UIRoot mRoot;
	Vector2 mMomentum = Vector2.zero;
	bool mDragStarted = false;  //是否开始拖拽

	public Vector2 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	void Start ()
	{
		mRoot = NGUITools.FindInParents<UIRoot> (gameObject);
		// Overrides any scale value set in the inspector.
		scale = new Vector2 (0.25f, 0.25f);
	}
	public void OnPress (bool isPressed)
	{
		if (isPressed ) {
			mDragStarted = false;
		}
		
		if (isPressed ) {
			mMomentum = Vector2.zero;
		}
	}
	public void OnDrag (Vector2 delta)
	{
		// When smoothing is on, swallows the first drag event after each press.
		if (smoothDragStart && !mDragStarted) {
			mDragStarted = true;
			return;
		}
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		if (mRoot != null)
			delta *= mRoot.pixelSizeAdjustment;
		Vector2 offset = Vector2.Scale (delta, scale);
		// For example, delta (10,0) at pixel adjustment 1 gives offset (2.5,0) and adds about 0.59
		// to x at momentumAmount 35.
		mMomentum = Vector2.Lerp (mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

	}

	void Update ()
	{
		float delta = RealTime.deltaTime;
		// Above the threshold, momentum decays and is reported every frame; below it, zero is
		// reported once and updates stop.
		if (mMomentum.sqrMagnitude > 0.001f) {
			NGUIMath.SpringDampen (ref mMomentum, 9f, delta);
			if (OnDragDelegate != null)
				OnDragDelegate (mMomentum);
		} else if (mMomentum != Vector2.zero) {
			mMomentum = Vector2.zero;
			if (OnDragDelegate != null)
				OnDragDelegate (mMomentum);
			
		}


	}

    
}
