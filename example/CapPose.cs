using UnityEngine;

namespace Example
{
	/// <summary>
	/// What the cap's clips do to its body bone, which the stand-in animator does not move: the body
	/// (and its collider) rides up over low obstacles in a jump and ducks under bars in a slide.
	/// </summary>
	public class CapPose : MonoBehaviour
	{
		public Animator animator;
		public Transform body;

		static readonly int[] jumps =
		{
			Animator.StringToHash("Base Layer.jump"),
			Animator.StringToHash("Base Layer.jump_spin"),
			Animator.StringToHash("Base Layer.jump_turn")
		};
		static readonly int slide = Animator.StringToHash("Base Layer.slide");

		void LateUpdate()
		{
			int state = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			bool jumping = System.Array.IndexOf(jumps, state) >= 0;
			body.localPosition = new Vector3(0f, jumping ? 1.8f : 0f, 0f);
			body.localScale = new Vector3(1f, state == slide ? 0.47f : 1f, 1f);
		}
	}
}
