/*
 * Sets the per-frame, damage, drawing and wizard-contact calls each map enemy must provide.
 */
using UnityEngine;

namespace Platformer
{
	public interface IMob
	{
		void Update();
		void Hit (int damage);

		void Draw();

		Rect Rect{get;}

		bool TouchingWiz { get; set; }
		bool AttackWiz { get; set; }
	}
}
