/*
 * Runs the escorted girl as a state machine: under the umbrella (Kasa) she hops in place and
 * heals; a touching enemy takes the umbrella away (Normal) and queues damage; after a danger
 * countdown, the touching enemy with the lowest dangerMax may bind her. A bind ends in Dead or,
 * after a cancel, in an escape to GIRL_POSITION. Update drives the four CountTimers, and the
 * trigger callbacks feed it through the damage flag, addDamage and enemyBind. HP reaching zero or
 * a finished bind kills her.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Runtime.CompilerServices;

public class Girl : MonoBehaviour
{
	public GameObject girlKasa;
	public GameObject girlNormal;
	public GameObject girlDead;
	public GameObject shadow;

	public int maxHp;

	public Slider hpSlider;

	public ParticleSystem damageParticle;

	private int hp;

	private CountTimer ctRecovery;
	private CountTimer ctBind;
	private CountTimer ctDamage;
	private CountTimer ctGirlCure;

	private GirlState girlState;

	public bool damage;

	private bool bindDead;

	/// <summary>
	/// Damage waiting for the next ctDamage tick; setDamage replaces it rather than adding to it.
	/// </summary>
	private int addDamage;

	private Sequence seqWalk;
	private Sequence seqDanger;

	Vector3 initPosition;

	private Enemy enemyBind;

	private enum GirlState
	{
		Kasa,
		Normal,
		Bind,
		BindCancel,
		Escape,
		Dead,
	}

	// Use this for initialization
	void Start()
	{
		// ctRecovery is the 3 s wait without contact before the umbrella returns; ctDamage and
		// ctGirlCure are 0.1 s ticks for applying queued damage and for healing.
		ctRecovery = new CountTimer(3.0f);
		ctBind = new CountTimer(GameDefine.GIRL_DANGER_MAX);
		ctDamage = new CountTimer(0.1f);
		ctGirlCure = new CountTimer(0.1f);

		hp = maxHp;

		hpSlider.maxValue = maxHp;
		hpSlider.value = maxHp;

		hpSlider.gameObject.SetActive( false );

		damageParticle.gameObject.SetActive( false );

		initPosition = gameObject.transform.position;

		// The shadow shrinks and regrows over 2 s, the same length as the hop it is joined to, so
		// both stay in step on every loop.
		Sequence seq = DOTween.Sequence();
		seq.Append( shadow.transform.DOScale( new Vector3( 0.7f, 0.7f, 1.0f ), 1.0f ) );
		seq.Append( shadow.transform.DOScale( new Vector3( 1.0f, 1.0f, 1.0f ), 1.0f ) );

		seqWalk = DOTween.Sequence();
		// A jump to a zero relative offset hops in place, 0.2 high once per 2 s; SetLoops(-1)
		// repeats it without end.
		seqWalk.Append
		 (
			gameObject.transform.DOJump( new Vector3( 0.0f, 0.0f, 0.0f ), 0.2f, 1, 2.0f )
			.SetRelative()
		);
		seqWalk.Join( seq );

		seqWalk.SetLoops( -1 );

		switchKasa();

		damageParticle.gameObject.SetActive( true );

		damageParticle.Stop();
	}

	// 全回復
	public void fullCare()
	{
		hp = maxHp;

		hpSlider.maxValue = maxHp;
		hpSlider.value = maxHp;

		hpSlider.gameObject.SetActive( false );
	}

	// Update is called once per frame
	void Update()
	{
		ctDamage.update(Time.deltaTime);

		// 女の子ダメージ中
		if ( ctDamage.isTimeout() )
		{
			ctDamage.reset();

			if ( !isDead() )
			{
				updateDamage();
			}
		}

		ctGirlCure.update(Time.deltaTime);

		if ( ctGirlCure.isTimeout() )
		{
			ctGirlCure.reset();

			if ( girlState == GirlState.Kasa )
			{
				// Heals 1 HP per 0.1 s tick, and only while under the umbrella.
				cureHp(1);
			}
		}

		// 危険状態
		if ( damage && girlState != GirlState.Bind )
		{
			// The branches are exclusive and checked in order: while an enemy touches her outside
			// Bind, only the bind countdown advances, so the 3 s recovery in Normal waits until
			// contact ends; the bindDead branch is reached while in Bind because the first two
			// skip that state.
			ctBind.update(Time.deltaTime);

			actionBindIf();
		}
		else
		// 回復中
		if ( girlState == GirlState.Normal )
		{
			ctRecovery.update(Time.deltaTime);

			if ( ctRecovery.isTimeout() )
			{
				ctRecovery.reset();

				switchKasa();
			}
		}
		else
		// 危険状態で殺された
		if ( bindDead )
		{
			deadActionDanger();
		}
		else
		if ( girlState == GirlState.BindCancel )
		{
			girlState = GirlState.Escape;
			actionEscape();
		}
	}

	public void forceDamageGirl( int damage )
	{
		if ( girlState == Girl.GirlState.Kasa )
		{
			switchNormal();
		}

		setDamage( damage );
	}

	// 女の子状態切り替え
	private void switchKasa()
	{
		if ( isDead() )
		{
			return;
		}

		girlKasa.SetActive( true );
		girlNormal.SetActive( false );
		girlDead.SetActive( false );

		shadow.SetActive( true );

		girlState = GirlState.Kasa;

		seqWalk.Play();
	
		// Drops any lower threshold taken from an enemy in OnTriggerStay2D, so the next threat
		// starts from the full countdown.
		ctBind.max = GameDefine.GIRL_DANGER_MAX;
		ctBind.reset();
	}

	private void switchNormal()
	{
		girlKasa.SetActive( false );
		girlNormal.SetActive( true );
		girlDead.SetActive( false );
	
		shadow.SetActive( false );

		girlState = GirlState.Normal;

		//移動を無効
		gameObject.transform.position = initPosition;
		seqWalk.Pause();

		//Slider描画
		hpSlider.gameObject.SetActive( true );

		ctRecovery.reset();
	}

	// 移動停止
	public void pauseWalk()
	{
		seqWalk.Pause();
	}

	// 移動再開
	public void restartWalk()
	{
		seqWalk.Restart();
	}

	// 斬切キャンセル
	public void setGirlStateBindCancel()
	{
		girlState = GirlState.BindCancel;
	}

	public bool isSunDamage()
	{
		return ( girlState == GirlState.Normal ) || ( girlState == GirlState.Bind );
	}

	// Hp増加
	public void cureHp( int add )
	{
		hp += add;
		hp = Utils.clamp( hp, 0, maxHp );
		updateStatus();
	}

	// ダメージアクション
	public void damageAction()
	{
		hpSlider.gameObject.SetActive( true );

		if ( damageParticle.isStopped )
		{
			damageParticle.Play();
		}
	}

	// ダメージエフェクト終了
	public void damageEndAction()
	{
		damageParticle.Stop();
	}

	// 危険状態からやられた
	public void deadActionDanger()
	{
		girlState = GirlState.Dead;
	}

	// やられた時
	public void deadAction()
	{
		bool isBind = false;

		// 斬殺状態ならBindを解除
		if ( girlState == GirlState.Bind )
		{
			enemyBind.unBindGirl();
			isBind = true;
		}

		// Set before the tweens, so isDead is already true and Update stops applying damage while
		// the animation plays.
		girlState = GirlState.Dead;

		seqWalk.Pause();

		Sequence seq = DOTween.Sequence();

		if ( isBind )
		{
			seq.Append
			(
				gameObject.transform.DOMove( GameDefine.GIRL_POSITION, 0.5f )
			);
		}

		// Ten zero-offset jumps in 1 s make her shake in place before the callback swaps in the
		// dead sprite and returns her to initPosition.
		seq.Append
	 	(
			gameObject.transform.DOJump( new Vector3( 0.0f, 0.0f, 0.0f ), 0.5f, 10, 1.0f )
			.SetRelative()
		);	

		seq.AppendCallback(() =>
		{
			girlKasa.SetActive( false );
			girlNormal.SetActive( false );
			girlDead.SetActive( true );
	
			shadow.SetActive( false );

			hpSlider.gameObject.SetActive( false );

			gameObject.transform.position = initPosition;
		});
	}

	public void setDamage( int damage )
	{
		addDamage = damage;
	}

	// ダメージ分反映
	private void updateDamage()
	{
		// Example: hp 3 with 5 queued gives -2, clamped to 0, which calls deadAction.
		hp -= addDamage;
		addDamage = 0;

		hp = Utils.clamp( hp, 0, maxHp );

		// 殺す
		if ( hp <= 0 )
		{
			deadAction();
		}

		updateStatus();
	}

	public int getHp()
	{
		return hp;
	}

	// ステータス反映
	public void updateStatus()
	{
		hpSlider.value = hp;
	}

	public bool isDead()
	{
		return girlState == GirlState.Dead ;
	}

	// 女の子が逃げ出す
	public void actionEscape()
	{
		girlState = GirlState.Escape;

		seqDanger = DOTween.Sequence();

		seqDanger.AppendInterval( 0.1f );

		seqDanger.Append
		(
			gameObject.transform.DOMove( GameDefine.GIRL_POSITION, 0.5f )	
		);

		seqDanger.AppendCallback(() =>
		{
			// Only a girl still escaping loses the umbrella; actionRecovery has made her Kasa.
			if ( girlState == GirlState.Escape )
			{
				switchNormal();
			}
		});
	}

	// 女の子が全回復して帰ってくる
	public void actionRecovery()
	{
		actionEscape();

		// Set to Kasa before switchKasa so it runs even when actionEscape left the state as
		// Escape; the escape tween then ends without calling switchNormal.
		girlState = GirlState.Kasa;

		hp = maxHp;

		hpSlider.maxValue = maxHp;
		hpSlider.value = maxHp;

		// 笠を付ける
		switchKasa();
	}

	public void visibleStatus()
	{
		hpSlider.gameObject.SetActive( true );
	}

	public void invisibleStatus()
	{
		hpSlider.gameObject.SetActive( false );

		damageParticle.Stop();
	}

	// 女の子への攻撃
	[MethodImplAttribute(MethodImplOptions.Synchronized)]
	public void actionBindIf()
	{
		// 攻撃開始
		if ( ctBind.isTimeout() && girlState == GirlState.Normal && !isDead() && enemyBind != null && enemyBind.canBind() )
		{
			// MethodImplOptions.Synchronized makes each call lock this instance; a bind needs the
			// countdown done, her in Normal, and a bind target whose canBind allows it.
			ctBind.reset();
			girlState = GirlState.Bind;

			enemyBind.actionGirlBind();

			// Runs when the enemy's move sequence reaches this point, and Update then sets Dead.
			enemyBind.getSeqMove().AppendCallback(delegate
			{
				bindDead = true;
			});
		}
	}
		
	// 当たり判定
	void OnTriggerStay2D( Collider2D collider )
	{
		// 戦闘計算が行われない状態なら判定も行わない
		if ( !isGirlBattleCalc() )
		{
			return;
		}

		if ( collider.gameObject.tag == GameDefine.TAG_ENEMY )
		{
			GameObject enemyObj = collider.gameObject;
			Enemy enemy = collider.gameObject.GetComponent<Enemy>();

			if ( enemy.touchGirlDown )
			{
				// 初ダメージの場合
				if ( girlState == GirlState.Kasa )
				{
					switchNormal();
				}

				// 女の子にダメージ
				if ( enemy.touchGirlDamage > 0 && !enemy.isDead() )
				{
					// Replaces any damage another enemy queued since the last tick.
					setDamage( enemy.touchGirlDamage );
					enemy.addDamage(999999);
				}

				// Stays true until any enemy leaves; the next stay callback from a touching enemy
				// sets it again.
				damage = true;

				// 危険度MAX比較
				if ( ctBind.max >= enemy.dangerMax )
				{
					// 最小値セット
					ctBind.max = enemy.dangerMax;
					// Keeps the enemy with the lowest dangerMax, a later equal one taking over.
					// Example: with max 3, an enemy with 2 lowers it to 2 and becomes the target;
					// one with 3 is then ignored.
					enemyBind = enemy;
				}

			}
		}
	}

	void OnTriggerExit2D( Collider2D collider )
	{
		// 戦闘計算が行われない状態なら判定も行わない
		if ( !isGirlBattleCalc() )
		{
			return;
		}

		if ( collider.gameObject.tag == GameDefine.TAG_ENEMY )
		{
			// Cleared when any enemy leaves, even while another still overlaps.
			damage = false;

			GameObject enemyObj = collider.gameObject;
			Enemy enemy = collider.gameObject.GetComponent<Enemy>();

			deleteBindEnemyIf(enemy);
		}
	}

	// 女の子が戦闘を行ってもいいかの判定
	private bool isGirlBattleCalc()
	{
		if ( !GameManager.isBattleCalc() )
		{
			return false;
		}

		// While bound or escaping, contact neither takes the umbrella nor queues damage, so those
		// sequences run undisturbed.
		if ( girlState == Girl.GirlState.Bind
		  || girlState == Girl.GirlState.Escape )
		{
			return false;
		}

		return true;
	}

	public void deleteBindEnemyIf( Enemy enemy )
	{
		if ( enemy == this.enemyBind )
		{
			this.enemyBind = null;
		}
	}
}
