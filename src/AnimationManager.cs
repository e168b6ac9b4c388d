/*
 * Wraps each body part of a character rig in an idle pivot object so that looping idle clips can
 * move it. Awake instantiates the pivots from Resources. One second after Start, the parts are
 * found under the rig root, and each part is reparented under its pivot, which then plays a
 * randomly chosen clip. Arms are wrapped before the torso, so they hang under the torso and move
 * with it.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {

	GameObject m_idleTorso;
	GameObject m_idleHead;
	GameObject m_idleArmsL;
	GameObject m_idleArmsR;
	GameObject m_idleArmsL2;
	GameObject m_idleArmsR2;
	GameObject m_idleLegsL;
	GameObject m_idleLegsR;
	GameObject m_idleHands;
	
	GameObject m_head;
	GameObject m_leftArm;
	GameObject m_rightArm;
	GameObject m_leftLeg;
	GameObject m_rightLeg;
	GameObject m_torso;
	GameObject m_root;
	
	
	void Awake () {
		InstatiateAnimation();
	}
	
	
	IEnumerator Start () {
		yield return new WaitForSeconds(1);
		StartAnimations();
	}
	
	
	void InstatiateAnimation () {
		m_idleTorso = Instantiate( Resources.Load("Idle_torso")) as GameObject;
		m_idleHead = Instantiate( Resources.Load("Idle_head")) as GameObject;
		m_idleLegsL = Instantiate( Resources.Load("Idle_leftLeg")) as GameObject;
		m_idleLegsR = Instantiate( Resources.Load("Idle_rightLeg")) as GameObject;
		m_idleArmsL = Instantiate( Resources.Load("Idle_leftArm")) as GameObject;
		m_idleArmsR = Instantiate( Resources.Load("Idle_rightArm")) as GameObject;
		// The same prefabs are loaded a second time so a second pair of arms can get pivots of its
		// own.
		m_idleArmsL2 = Instantiate( Resources.Load("Idle_leftArm")) as GameObject;
		m_idleArmsR2 = Instantiate( Resources.Load("Idle_rightArm")) as GameObject;
	}
	
	
	void StopAnimation ( GameObject idle ) {
		Animation ani = idle.GetComponent<Animation>();
		ani.Stop();
		idle.transform.localPosition = Vector3.zero;
		idle.transform.localRotation = Quaternion.identity;
	}
	
	
	void PlayAnimation ( GameObject idle, string name ) {
		Animation ani = idle.GetComponent<Animation>();
		// Clip names end in a space, a zero and the index; with three clips and index 2,
		// "idle_torso" plays "idle_torso 02".
		int clipIndex = Random.Range(0,ani.GetClipCount());
		ani.playAutomatically = false;
		ani.Play(name+" 0"+clipIndex.ToString());
	}
	
	void StartAnimations() {
		FindParts();
		
		ArmAnimation(m_leftArm, m_idleArmsL);
		ArmAnimation(m_rightArm, m_idleArmsR);
		
		// FindChild searches only direct children, and the first arms now sit under their pivots,
		// so this only matches a second pair of same-named arms still under the root.
		if(m_root.transform.FindChild("LeftArm")!=null && m_root.transform.FindChild("RightArm")!=null) {
			m_leftArm = m_root.transform.FindChild("LeftArm").gameObject;
			m_rightArm = m_root.transform.FindChild("RightArm").gameObject;
			ArmAnimation(m_leftArm, m_idleArmsL2);
			ArmAnimation(m_rightArm, m_idleArmsR2);
		}
		
		TorsoAnimation();
		
		
		HeadAnimation();
		
		
		LegAnimation(m_leftLeg, m_idleLegsL);
		LegAnimation(m_rightLeg, m_idleLegsR);
		
	}
	
	void FindParts() {
		// The rig root is reached by following the first child six levels down, so the hierarchy
		// must keep that shape.
		m_root = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
		
		m_head = m_root.transform.FindChild("Head").gameObject;
		m_leftArm = m_root.transform.FindChild("LeftArm").gameObject;
		m_rightArm = m_root.transform.FindChild("RightArm").gameObject;
		m_leftLeg = m_root.transform.FindChild("LeftLeg").gameObject;
		m_rightLeg = m_root.transform.FindChild("RightLeg").gameObject;
		m_torso = m_root.transform.FindChild("Torso").gameObject;
	}
	
	void TorsoAnimation() {
		
		m_idleTorso.transform.parent = m_root.transform;
		
		// In this scene the torso's rotation is moved onto its pivot and cleared on the torso, so
		// the pose is kept while the clip animates the pivot.
		if(Application.loadedLevelName=="RobotView") {
			m_idleTorso.transform.localRotation = m_torso.transform.localRotation;
			m_torso.transform.localRotation = Quaternion.identity;
		}
		
		m_torso.transform.parent = m_idleTorso.transform;
		m_torso.transform.localPosition = Vector3.zero;
		
		
		PlayAnimation(m_idleTorso,"idle_torso");
	}
	
	void HeadAnimation() {
		Vector3 headPos = Vector3.zero;
		headPos = m_head.transform.localPosition;
		m_idleHead.transform.parent = m_root.transform;
		m_idleHead.transform.localPosition = headPos;
		// Assigning parent keeps the head's world position; only its local rotation is then reset.
		m_head.transform.parent = m_idleHead.transform;
		m_head.transform.localRotation = Quaternion.identity;
		PlayAnimation(m_idleHead,"idle_head");
	}
	
	void LegAnimation(GameObject leg, GameObject idleLeg) {
		idleLeg.transform.parent = m_root.transform;
		idleLeg.transform.localPosition = Vector3.zero;
		leg.transform.parent = idleLeg.transform;
		PlayAnimation(idleLeg, "idle_leg");
	}
	
	void ArmAnimation(GameObject arm, GameObject idleArm) {
		Vector3 pos = Vector3.zero;
		pos = arm.transform.localPosition;
		
		idleArm.transform.parent = m_torso.transform;
		idleArm.transform.localPosition = pos;
		arm.transform.parent = idleArm.transform;
		
		if(Application.loadedLevelName=="RobotView") {
			arm.transform.localRotation = Quaternion.identity;
		}
		
		// Instances carry the prefab name plus "(Clone)", e.g. "Idle_rightArm(Clone)", which
		// contains "right"; the check is case-sensitive.
		if(idleArm.name.Contains("right")) {
			PlayAnimation(idleArm,"idle_armR");
		} else {
			PlayAnimation(idleArm,"idle_armL");
		}
	}
	
	/// <summary>
	/// Returns each pivot to zero local position and identity rotation, so wrapped parts keep their
	/// offsets relative to their pivots.
	/// </summary>
	void ResetPartPosition() {
		StopAnimation(m_idleTorso);
		StopAnimation(m_idleHead);
		StopAnimation(m_idleLegsL);
		StopAnimation(m_idleLegsR);
		StopAnimation(m_idleArmsL);
		StopAnimation(m_idleArmsR);
		StopAnimation(m_idleArmsL2);
		StopAnimation(m_idleArmsR2);
	}
}
