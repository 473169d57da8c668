/*
 * Ties one battle unit's data model to its on-screen board and its status panel. Read-only
 * properties forward stats to the model, visual properties and motion calls forward to the board,
 * and state setters update the model and then refresh the panel. The constructor seeds a separate
 * simulated HP and soul from the model, which SimulateDamage lowers without touching the real
 * stats, and picks the starting pose from death, stun and evil-card state. Initialize places the
 * board on a normal or boss grid, and Dispose drops all references and destroys the board's
 * GameObject.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
namespace Quavibex.Battle
{
	public class BattleUnit
	{
		public long cardId
		{
			get
			{
				return this.model.cardId;
			}
		}
		
		public string cardName
		{
			get
			{
				return this.model.cardName;
			}
		}
		
		public string side
		{
			get
			{
				return this.model.side;
			}
		}
		
		public long slot
		{
			get
			{
				return this.model.slot;
			}
		}
		
		public bool leader
		{
			get
			{
				return this.model.leader;
			}
		}
		
		public long nowLife
		{
			get
			{
				return this.model.nowLife;
			}
		}
		
		public long maxLife
		{
			get
			{
				return this.model.maxLife;
			}
		}
		
		public long nowSoul
		{
			get
			{
				return this.model.nowSoul;
			}
		}
		
		public long maxSoul
		{
			get
			{
				return this.model.maxSoul;
			}
		}
		
		public long skillId
		{
			get
			{
				return this.model.skillId;
			}
		}
		
		public bool isLeft
		{
			get
			{
				return this.model.isLeft;
			}
		}
		
		public bool isDeath
		{
			get
			{
				return this.model.isDeath;
			}
		}
		
		public string currentMotion
		{
			get
			{
				return this.board.currentMotion;
			}
		}
		
		public Vector3 offset
		{
			get
			{
				return this.board.offset;
			}
			set
			{
				this.board.offset = value;
			}
		}
		
		public Vector3 defaultGridPosition
		{
			get
			{
				return this.board.defaultGridPosition;
			}
		}
		
		public Vector3 defaultPosition
		{
			get
			{
				return this.board.defaultPosition;
			}
		}
		
		public Vector3 footPosition
		{
			get
			{
				// Adds the model's center to the board position, so this point moves with the
				// board.
				return this.board.Position + (Vector3)this.model.center;
			}
		}
		
		public Vector3 gridPosition
		{
			get
			{
				return this.board.gridPosition;
			}
		}
		
		public bool visible
		{
			get
			{
				return this.board.Visible;
			}
			set
			{
				this.board.Visible = value;
			}
		}
		
		public float alpha
		{
			get
			{
				return this.board.Alpha;
			}
			set
			{
				this.board.Alpha = value;
			}
		}
		
		public GameObject GameObject
		{
			get
			{
				return this.board.gameObject;
			}
		}
		
		public void Initialize(bool isBossBattle)
		{
			// Normal battles map side and slot through SlotToGrid with fixed extra arguments; boss
			// battles use BossSlotToGrid.
			Vector3 gridPosition = (!isBossBattle) ? BattleLayouter.SlotToGrid(this.model.side, this.model.slot, 10f, 4f) : BattleLayouter.BossSlotToGrid(this.model.side, this.model.slot);
			this.board.Initialize(this.model, gridPosition);
		}
		
		public void Dispose()
		{
			this.model = null;
			this.indicator = null;
			// Destroy runs before board is cleared because it needs board.gameObject. After this,
			// any member that reaches model or board throws NullReferenceException.
			UnityEngine.Object.Destroy(this.board.gameObject);
			this.board = null;
		}
		
		public void CalcLife(long value)
		{
			this.model.CalcLife(value);
		}
		
		public void CalcSoul(long value)
		{
			this.model.CalcSoul(value);
		}
		
		/// <summary>
		/// Predicted HP, seeded from nowLife in the constructor and changed only by SimulateDamage,
		/// so it can run ahead of the real model.
		/// </summary>
		public long simulateHp { get; private set; }
		
		public void SimulateDamage(long value)
		{
			this.simulateHp -= value;
			// Clamped at zero: with 30 left, damage of 50 gives 0 rather than -20, and
			// simulateBurst then reports true.
			if(this.simulateHp <= 0L)
			{
				this.simulateHp = 0L;
			}
		}
		
		public bool simulateBurst
		{
			get
			{
				return this.simulateHp <= 0L;
			}
		}
		
		/// <summary>
		/// Seeded from nowSoul, and no method here changes it, so simulateDeath reflects the soul
		/// at construction.
		/// </summary>
		public long simulateSoul { get; private set; }
		
		public bool simulateDeath
		{
			get
			{
				return this.simulateSoul <= 0L;
			}
		}
		
		public BattleUnit(Unit model, UnitStatusPanel indicator, BattleUnitBoard board)
		{
			this.model = model;
			this.indicator = indicator;
			this.board = board;
			this.simulateHp = this.model.nowLife;
			this.simulateSoul = this.model.nowSoul;
			// Both flags start equal to the death state, so a unit that is already dead when
			// created counts as having played its death animation.
			this.playDeathAnimation = (this.playedDeathAnimation = this.isDeath);
			if(this.model.isDeath)
			{
				this.visible = false;
				return;
			}
			if(this.model.isStun)
			{
				// Stunned units hold the death motion frozen at frame 23. Because currentMotion is
				// then "death", later PlayMotion calls leave that pose in place until a forced
				// motion replaces it.
				this.PlayMotionForce("death", 23, true);
				return;
			}
			// A random start frame from 0 to 29 keeps idle units from animating in lockstep.
			this.PlayMotion("idle", UnityEngine.Random.Range(0, 30), false);
			// Before the engine is playing, units whose card is evil start hidden.
			if(!SingletonComponent<BattleEngine>.Instance.IsPlay && CardHelper.IsEvil(model.cardId))
			{
				this.visible = false;
			}
		}
		
		public void SimulateRevive()
		{
			this.playDeathAnimation = false;
			this.playedDeathAnimation = false;
		}
		
		/// <summary>
		/// Unlike Revive, this leaves the death-animation flags and the status panel untouched.
		/// </summary>
		public void Reset()
		{
			this.model.Reset();
			this.board.Reset();
			this.PlayMotionForce("idle", 0, false);
		}
		
		public void Revive()
		{
			// Clears the flags, then restores the model, board and panel, and finally forces idle
			// so that the death pose is replaced.
			this.SimulateRevive();
			this.model.Revive();
			this.board.Reset();
			this.UpdateIndicator();
			this.PlayMotionForce("idle", 0, false);
		}
		
		/// <summary>
		/// Each state setter updates the model first so that the panel refresh reads the new state.
		/// </summary>
		public void SetBuffs(List<string> buffs)
		{
			this.model.SetBuffs(buffs);
			this.UpdateIndicator();
		}
		
		public void SetDebuffs(List<string> debuffs)
		{
			this.model.SetDebuffs(debuffs);
			this.UpdateIndicator();
		}
		
		public void SetBadStates(List<string> badStates)
		{
			this.model.SetBadStates(badStates);
			this.UpdateIndicator();
		}
		
		public void AddBadStates(List<string> badStates)
		{
			this.model.AddBadStates(badStates);
			this.UpdateIndicator();
		}
		
		public void PlayMotion(string motionName, int startFrame = 0, bool stop = false)
		{
			// Once "death" is playing, every normal motion request is ignored; PlayMotionForce is
			// the only way out of it.
			if(this.board.currentMotion == "death")
			{
				return;
			}
			this.board.PlayMotion(this.model, motionName, startFrame, stop);
		}
		
		public void PlayMotionForce(string motionName, int startFrame = 0, bool stop = false)
		{
			this.board.PlayMotion(this.model, motionName, startFrame, stop);
		}
		
		public void ChangeLightness(float lightness)
		{
			// The three-component Color constructor leaves alpha at 1, so only the brightness
			// changes.
			this.board.Color = new Color(lightness, lightness, lightness);
		}
		
		public void Move(Vector3 vec)
		{
			this.board.Move(this.model, vec);
		}
		
		public void SetHeight(float height)
		{
			this.board.SetHeight(height);
		}
		
		public void Emit()
		{
			this.board.Emit();
		}
		
		public void ResetPosition()
		{
			this.board.ResetPosition();
		}
		
		public void ChangeColor(string colorName = "white")
		{
			this.board.ChangeColor(colorName);
		}
		
		public void ResetOffset()
		{
			this.board.ResetOffset();
		}
		
		public void FadeIn()
		{
			this.board.FadeIn();
		}
		
		public void FadeOut()
		{
			this.board.FadeOut();
		}
		
		public void Shake(float time)
		{
			// When the shake ends, the unit returns to idle only if it is still in the damage
			// motion, so any newer motion set meanwhile is kept. Color and position are reset in
			// either case.
			this.board.Shake(time, delegate(BattleUnitBoard _)
			{
				if(this.currentMotion == "damage")
				{
					this.PlayMotion("idle", 0, false);
				}
				this.ChangeColor("white");
				this.ResetPosition();
			});
		}
		
		public void UpdateIndicator()
		{
			this.indicator.UpdateState(this.model);
		}
		
		public bool playDeathAnimation;
		
		public bool playedDeathAnimation;
		
		public Unit model;
		
		private UnitStatusPanel indicator;
		
		private BattleUnitBoard board;
	}
}
