/*
 * Drives a boss-style enemy whose attacks are built as DOTween sequences. move() resets the
 * transform, starts a fresh seqMove, and uses isDamagePer thresholds to pick one attack routine.
 * That routine appends tweens, sprite swaps and spawn callbacks to seqMove. Most routines end with
 * a callback to move(), appended either by the routine or by its caller, so attacks chain one
 * after another; the meteor routine instead reschedules itself. changeImage shows one of three
 * cached child sprites and sets guardFlag, which is cleared only by the open-eye sprite. Stars and
 * meteors are spawned through mainController.createEnemy when the sequence reaches each callback,
 * not when the routine runs.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyMoon : Enemy
{
    /// <summary>
    /// Child sprite objects under sprites, cached in awakeExe; changeImage toggles them, so it must
    /// not run before awakeExe has filled these.
    /// </summary>
    private GameObject spEyeOpen;
    private GameObject spEyeClose;
    private GameObject spEyeOpenBoy;

    /// <summary>
    /// Prefab spawned three times at the origin per sleep attack, each copy grown from zero scale
    /// and destroyed after its tween. Being public, Unity can assign it in the Inspector.
    /// </summary>
    public GameObject sleepRing;

    /// <summary>
    /// Set by actionSleepAtack and read by the next move() in the 55 tier to force a non-sleep
    /// pattern, so the sleep attack never runs twice in a row.
    /// </summary>
    private bool sleepFlg;

    protected override void awakeExe()
    {
        // Transform.Find returns null for a missing child, so a renamed child makes .gameObject
        // throw here. The changeImage call below runs immediately, not through a sequence, so the
        // moon starts with the closed eye and guardFlag set.
        spEyeOpen = sprites.transform.Find("SpEyeOpen").gameObject;
        spEyeClose = sprites.transform.Find("SpEyeClose").gameObject;
        spEyeOpenBoy = sprites.transform.Find("SpEyeOpenBoy").gameObject;
        changeImage("SpEyeClose");
    }

    public override void move()
    {
        initTransform();

        // Each move() call builds on a fresh sequence; the thresholds below are tested from 25
        // upward, the first one isDamagePer accepts decides the pattern, and actionNormal runs
        // when none does.
        seqMove = DOTween.Sequence();

        // 自身ダメージ25
        if (isDamagePer(25))
        {
            // The meteor pattern never calls move() again; actionMeteoCore reschedules itself, so
            // this tier repeats meteors for as long as the moon lives.
            actionMeteo();
        }
        else
        // 自身ダメージ55
        if (isDamagePer(55))
        {
            // Random.Range with ints excludes the upper bound, so this is 1 in 4; after a sleep
            // attack sleepFlg forces this branch and is cleared, so the next pick is shooting star
            // (1 in 3) or actionOkukaraStar (2 in 3).
            if ((Random.Range(0, 4) == 0) || sleepFlg)
            {
                sleepFlg = false;

                int wk = Random.Range(0, 3);

                if (wk == 0)
                {
                    // actionShootingStar does not requeue itself, unlike actionOkukaraStar, so the
                    // loop back to move() is appended here.
                    actionShootingStar();
                    seqMove.AppendCallback(() =>
                    {
                        move();
                    });
                }
                else
                {
                    actionOkukaraStar();
                }
            }
            else
            {
                // 入場待つ、攻撃する、出る
                actionSleepAtack();
            }
        }
        else
            // 自身ダメージ85
            if (isDamagePer(85))
        {
            // 0, 1 or 2 with equal chance; none of the three routines appends move(), so the
            // callback after the branch keeps the loop going.
            int wk = Random.Range(0, 3);

            if (wk == 0)
            {
                actionStar();
            }
            else if (wk == 1)
            {
                actionRolling();
            }
            else
            {
                actionShootingStar();
            }

            seqMove.AppendCallback(() =>
            {
                move();
            });
        }
        else
        {
            // 通常攻撃
            actionNormal();
        }
    }

    private void actionMeteo()
    {
        // Entrance for the meteor tier: rise from below at half scale in 1 second; the scale is
        // not changed again, since actionMeteoCore only adds hops in place.
        changeSpEyeClose(seqMove);

        transform.position = new Vector3(0, -10, 0);
        transform.localScale = new Vector3(0.5f, 0.5f, 0);

        seqMove.Append(transform.DOMove(new Vector3(0, 0, 0), 1f));

        actionMeteoCore();
    }

    private void actionShootingStar()
    {
        changeSpEyeClose(seqMove);

        transform.position = new Vector3(-8, 10, 0);
        if (Random.Range(0, 2) == 0)
        {
            transform.position = new Vector3(8, 10, 0);
        }

        seqFlip(seqMove);

        transform.localScale = new Vector3(0.5f, 0.5f, 0);

        // Two legs totaling 0.8 seconds bring the moon down to y 3 on its chosen side before the
        // spin-and-shoot loop.
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, 3.5f, 0)), 0.5f));
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, 3f, 0)), 0.3f));

        int num = 5;

        if (GameManager.modeHard)
        {
            num = 10;
        }

        changeSpEyeOpen(seqMove);

        // Each pass appends a 0.3 second spin of the sprites then a star spawn, so 5 passes take
        // 1.5 seconds and hard mode's 10 take 3.
        for (int n = 0; n < num; n++)
        {
            seqMove.Append(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 0.3f, RotateMode.Fast).SetEase(Ease.Linear).SetRelative());
            createStar(seqMove, applyDireX(new Vector3(-8, 3, 0)));
        }

        changeSpEyeClose(seqMove);

        // Relative moves: a 0.5 unit dip, then a 10 unit climb off the top.
        seqMove.Append(transform.DOMove(new Vector3(0, -0.5f, 0), 0.5f).SetRelative(true));
        seqMove.Append(transform.DOMove(new Vector3(0, 10, 0), 0.5f).SetRelative(true));

        // timeScale scales the whole of seqMove, so in hard mode or when isDamagePer(70) passes,
        // the full pattern, including the steps appended above, plays 1.3 times faster.
        if (GameManager.modeHard)
        {
            seqMove.timeScale = 1.3f;
        }
        else
        // 自身ダメージ70
        if (isDamagePer(70))
        {
            seqMove.timeScale = 1.3f;
        }
    }

    private void actionMeteoCore()
    {
        changeSpEyeClose(seqMove);

        // One cycle is three meteors 1 second apart, a star volley, three more meteors, then a
        // pause. Each createMeteo adds a 0.3 second hop, so a cycle lasts 3.9 + 2.9 + 5 = 11.8
        // seconds, or 7.8 in hard mode with its 1 second pause.
        createMeteo(seqMove, new Vector3(8, 10, 0), new Vector3(4, -10, 0));
        seqMove.AppendInterval(1);
        createMeteo(seqMove, new Vector3(-8, 10, 0), new Vector3(-4, -10, 0));
        seqMove.AppendInterval(1);
        // The third meteor of each half targets GameDefine.GIRL_POSITION; the others fall to fixed
        // points below the screen at x 4 or -4.
        createMeteo(seqMove, new Vector3(7, 10, 0), GameDefine.GIRL_POSITION);
        seqMove.AppendInterval(1);

        changeSpEyeOpen(seqMove);

        createStar(seqMove, new Vector3(-7, 3, 0));
        createStar(seqMove, new Vector3(-8, 2, 0));
        createStar(seqMove, new Vector3(7, 3, 0));
        createStar(seqMove, new Vector3(8, 2, 0));

        // Hard mode adds a third pair, making six stars instead of four.
        if (GameManager.modeHard)
        {
            createStar(seqMove, new Vector3(-9, 1, 0));
            createStar(seqMove, new Vector3(9, 1, 0));
        }

        createMeteo(seqMove, new Vector3(8, 10, 0), new Vector3(4, -10, 0));
        seqMove.AppendInterval(1);
        createMeteo(seqMove, new Vector3(-8, 10, 0), new Vector3(-4, -10, 0));
        seqMove.AppendInterval(1);
        createMeteo(seqMove, new Vector3(-7, 10, 0), GameDefine.GIRL_POSITION);

        if (GameManager.modeHard)
        {
            seqMove.AppendInterval(1);
        }
        else
        {
            seqMove.AppendInterval(5);
        }

        seqMove.AppendCallback(() =>
        {
            // seqMove is playing and takes no more steps, so the next cycle goes on a new one.
            seqMove = DOTween.Sequence();
            actionMeteoCore();
        });
    }

    private void actionSleepAtack()
    {
        // Set now, while the routine is being built, so it is already true when the move()
        // appended at the end runs.
        sleepFlg = true;

        changeSpEyeClose(seqMove);

        transform.position = new Vector3(0, -10, 0);
        transform.localScale = new Vector3(0.5f, 0.5f, 0);

        // Rise from below, then four 1 second sweeps between x 8 and -8 while scale grows 0.6,
        // 0.7, 0.8, 0.9, and a last sweep to the center at full scale; each star callback follows
        // its sweep, so it fires on arrival at that edge.
        seqMove.Append(transform.DOMove(new Vector3(0, 0, 0), 1f));

        changeSpEyeOpen(seqMove);

        seqMove.Append(transform.DOMove(new Vector3(8, 0, 0), 1f));
        seqMove.Join(transform.DOScale(new Vector3(0.6f, 0.6f, 0), 1f));
        createStar(seqMove, new Vector3(8, 0, 0));

        changeSpEyeClose(seqMove);

        seqMove.Append(transform.DOMove(new Vector3(-8, 0, 0), 1f));
        seqMove.Join(transform.DOScale(new Vector3(0.7f, 0.7f, 0), 1f));
        createStar(seqMove, new Vector3(-8, 0, 0));

        changeSpEyeOpen(seqMove);

        seqMove.Append(transform.DOMove(new Vector3(8, 0, 0), 1f));
        seqMove.Join(transform.DOScale(new Vector3(0.8f, 0.8f, 0), 1f));
        createStar(seqMove, new Vector3(8, 0, 0));

        changeSpEyeClose(seqMove);

        seqMove.Append(transform.DOMove(new Vector3(-8, 0, 0), 1f));
        seqMove.Join(transform.DOScale(new Vector3(0.9f, 0.9f, 0), 1f));
        createStar(seqMove, new Vector3(-8, 0, 0));

        changeSpEyeOpen(seqMove);

        seqMove.Append(transform.DOMove(new Vector3(0, 0, 0), 1f));
        seqMove.Join(transform.DOScale(new Vector3(1, 1, 0), 1f));

        changeSpEyeClose(seqMove);

        seqMove.AppendInterval(0.5f);

        changeSpEyeOpen(seqMove);

        seqMove.AppendCallback(() =>
        {
            mainController.soundController.seMoonSleep.Play();

            // Rings start at 0, 0.2 and 0.4 seconds; each grows to scale 5 over 0.5 seconds and is
            // then destroyed. ring is declared inside the loop, so each closure destroys its own
            // copy. These sequences run apart from seqMove.
            for (int num = 0; num < 3; num++)
            {
                GameObject ring = Instantiate(sleepRing, Vector3.zero, Quaternion.identity);
                ring.transform.localScale = Vector3.zero;

                var seq = DOTween.Sequence();

                seq.AppendInterval(0.2f * num);

                seq.Append(ring.transform.DOScale(new Vector3(5f, 5f, 5f), 0.5f).SetEase(Ease.Linear));

                seq.AppendCallback(() =>
                {
                    Destroy(ring.gameObject);
                });
            }
        });

        seqMove.AppendInterval(0);
        // This callback sits at the same moment as the ring spawn, since the interval before it
        // adds no time, so the damage lands as the rings start growing rather than when they
        // finish.
        seqMove.AppendCallback(() =>
        {
            // The sun takes 4 damage on every sleep attack; the girl takes 29 in hard mode and 15
            // otherwise through forceDamageGirl.
            mainController.sun.addDamage(4f);

            if (GameManager.modeHard)
            {
                mainController.girl.forceDamageGirl(29);
            }
            else
            {
                mainController.girl.forceDamageGirl(15);
            }
        });

        // Absolute move to y -10 before the next pattern; the routine's tweens span 1 + 4 + 1 +
        // 0.5 + 1 = 7.5 seconds.
        seqMove.Append(transform.DOMove(new Vector3(0, -10, 0), 1f));

        seqMove.AppendCallback(() =>
        {
            move();
        });
    }

    private void actionStar()
    {
        // Rises from below on one side in four 1 second linear legs to y -3, 0, 3 and 10, each
        // joined with a full relative spin of the sprites; stars spawn on arrival at the first
        // three.
        transform.position = new Vector3(-8, -10, 0);
        if (Random.Range(0, 2) == 0)
        {
            transform.position = new Vector3(8, -10, 0);
        }

        seqFlip(seqMove);

        transform.localScale = new Vector3(0.7f, 0.7f, 0);

        changeSpEyeClose(seqMove);
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, -3, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(-8, -3, 0)));

        changeSpEyeOpen(seqMove);
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, 0, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(-8, 0, 0)));

        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, 3, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(-8, 3, 0)));

        changeSpEyeClose(seqMove);
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-8, 10, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));

        // Same speed-up rule as actionShootingStar but at 1.5, so the 4 seconds of legs take about
        // 2.67.
        if (GameManager.modeHard)
        {
            seqMove.timeScale = 1.5f;
        }
        else
        // 自身ダメージ70
        if (isDamagePer(70))
        {
            seqMove.timeScale = 1.5f;
        }
    }
    
    private void actionRolling()
    {
        // transform.position.y below is read while the sequence is built, right after this
        // assignment, so every leg stays at y 0.
        transform.position = new Vector3(-10, 0, 0);
        if (Random.Range(0, 2) == 0)
        {
            transform.position = new Vector3(10, 0, 0);
        }

        seqFlip(seqMove);

        changeSpEyeClose(seqMove);

        transform.localScale = new Vector3(0.7f, 0.7f, 0);

        seqMove.Append(transform.DOMove(applyDireX(new Vector3(-5, transform.position.y, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(-5, transform.position.y, 0)));

        changeSpEyeOpen(seqMove);
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(0, transform.position.y, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(0, transform.position.y, 0)));

        seqMove.Append(transform.DOMove(applyDireX(new Vector3(5, transform.position.y, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
        createStar(seqMove, applyDireX(new Vector3(5, transform.position.y, 0)));

        changeSpEyeClose(seqMove);
        // No star on this leg; the pattern ends with this exit.
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(15, transform.position.y, 0)), 1f).SetEase(Ease.Linear));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));

        if (GameManager.modeHard)
        {
            seqMove.timeScale = 1.5f;
        }
        else
        // 自身ダメージ70
        if (isDamagePer(70))
        {
            seqMove.timeScale = 1.5f;
        }
    }

    private void actionOkukaraStar()
    {
        // Drops from the top to the center, waits, then shrinks to half scale while spinning,
        // before two volleys of four stars (six in hard mode), upper then lower, separated by 1
        // second and a spin.
        transform.position = new Vector3(0, 10, 0);

        changeSpEyeClose(seqMove);
        seqMove.Append(transform.DOMove(new Vector3(0, 0, 0), 1f));
        seqMove.AppendInterval(1);
        seqMove.Append(transform.DOScale(new Vector3(0.5f, 0.5f, 0), 1f));
        seqMove.Join(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));

        changeSpEyeOpen(seqMove);
        createStar(seqMove, new Vector3(-7, 3, 0));
        createStar(seqMove, new Vector3(-8, 2, 0));
        createStar(seqMove, new Vector3(7, 3, 0));
        createStar(seqMove, new Vector3(8, 2, 0));

        if (GameManager.modeHard)
        {
            createStar(seqMove, new Vector3(-9, 1, 0));
            createStar(seqMove, new Vector3(9, 1, 0));
        }

        seqMove.AppendInterval(1);
        seqMove.Append(sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));

        createStar(seqMove, new Vector3(-7, -2, 0));
        createStar(seqMove, new Vector3(-8, -1, 0));
        createStar(seqMove, new Vector3(7, -2, 0));
        createStar(seqMove, new Vector3(8, -1, 0));

        if (GameManager.modeHard)
        {
            createStar(seqMove, new Vector3(-9, 0, 0));
            createStar(seqMove, new Vector3(9, 0, 0));
        }

        // Exits upward and requeues move() itself, so the 55 tier does not append one for it.
        seqMove.Append(transform.DOMove(new Vector3(0, 10, 0), 1f));

        seqMove.AppendCallback(() =>
        {
            move();
        });
    }

    private void actionNormal()
    {
        // Start is offset 0.1 left or right of center, at full scale.
        float startX = 0.1f;
        if (Random.Range(0, 2) == 0)
        {
            startX = -0.1f;
        }

        transform.localScale = new Vector3(1, 1, 1);
        transform.position = new Vector3(startX, -10, 0);

        seqFlip(seqMove);

        changeSpEyeClose(seqMove);
        seqMove.Append(transform.DOMove(new Vector3(0, 0, 0), 1f));
        seqMove.AppendInterval(1);

        changeSpEyeOpen(seqMove);
        seqMove.Append(transform.DOMove(applyDireX(new Vector3(7, 0, 0)), 1f));

        // Three round trips between x 7 and -7, 2 seconds per crossing, firing a star at y 3 from
        // the side it leaves and closing the eye for 1 second at each end.
        for (int n = 0; n < 3; n++)
        {
            createStar(seqMove, applyDireX(new Vector3(7, 3, 0)));
            seqMove.Append(transform.DOMove(applyDireX(new Vector3(-7, 0, 0)), 2f));
            changeSpEyeClose(seqMove);
            seqMove.AppendInterval(1);
            changeSpEyeOpen(seqMove);

            createStar(seqMove, applyDireX(new Vector3(-7, 3, 0)));
            seqMove.Append(transform.DOMove(applyDireX(new Vector3(7, 0, 0)), 2f));
            changeSpEyeClose(seqMove);
            seqMove.AppendInterval(1);
            changeSpEyeOpen(seqMove);
        }

        seqMove.Append(transform.DOMove(applyDireX(new Vector3(0, 0, 0)), 1f));

        // Five stars from y 10 at x = n*3 - 6, that is -6, -3, 0, 3, 6, one per second.
        for (int n = 0; n < 5; n++)
        {
            createStar(seqMove, applyDireX(new Vector3((n * 3) - 6, 10, 0)));
            seqMove.AppendInterval(1);
        }

        seqMove.AppendCallback(() =>
        {
            move();
        });
    }

    private void createMeteo(Sequence seq, Vector3 posiOwn, Vector3 posiDest)
    {
        // A 0.3 second single hop of height 0.5 in place, since the relative target is zero, comes
        // before each spawn.
        seq.Append(transform.DOJump(Vector3.zero, 0.5f, 1, 0.3f, false).SetRelative(true));
        seq.AppendCallback(() =>
        {
            // posiOwn and posiDest are captured by the closure, so the meteor is created when the
            // sequence reaches this step. The result of createEnemy is cast to EnemyMeteo, and
            // dest is set before move() is called on it.
            var enemySCH = (EnemyMeteo)mainController.createEnemy(EventEnemy.EnemyId.Meteo, posiOwn);
            enemySCH.dest = posiDest;
            enemySCH.move();
        });
    }

    private void createStar(Sequence seq, Vector3 posiA)
    {
        // Adds no time to the sequence; the star appears at whatever point the sequence has
        // reached, which is why callers place it after a move so it spawns on arrival.
        seq.AppendCallback(() =>
        {
            var enemyStar = mainController.createEnemy(EventEnemy.EnemyId.Star, posiA);
            enemyStar.move();
        });
    }

    public void changeSpEyeOpen(Sequence seq)
    {
        seq.AppendCallback(() =>
        {
            changeImage("SpEyeOpen");
        });
    }

    public void changeSpEyeClose(Sequence seq)
    {
        seq.AppendCallback(() =>
        {
            // Shutting the eye also stops damageParticle, so particles started elsewhere end
            // whenever the eye closes.
            changeImage("SpEyeClose");

            damageParticle.Stop();
        });
    }

    public void changeSpEyeOpenBoy(Sequence seq)
    {
        seq.AppendCallback(() =>
        {
            changeImage("SpEyeOpenBoy");
        });
    }

    private void changeImage(string name)
    {
        // All three are hidden first; an unrecognized name leaves them all hidden and guardFlag
        // unchanged.
        spEyeOpen.SetActive(false);
        spEyeClose.SetActive(false);
        spEyeOpenBoy.SetActive(false);

        if (name == "SpEyeOpen")
        {
            spEyeOpen.SetActive(true);

            // guardFlag is false only with the open eye; both other sprites set it true.
            guardFlag = false;
        }
        else
        if (name == "SpEyeClose")
        {
            spEyeClose.SetActive(true);

            guardFlag = true;
        }
        else
        if (name == "SpEyeOpenBoy")
        {
            spEyeOpenBoy.SetActive(true);

            guardFlag = true;
        }
    }

    protected override void actionCancelCustome(Sequence seq)
    {
        // Override hook: five hops in place of height 2 in 0.5 seconds, then a relative 10 unit
        // drop over 0.5 seconds.
        seq.Append(gameObject.transform.DOJump(new Vector3(0, 0, 0), 2f, 5, 0.5f, false).SetRelative(true));
        seq.Append(gameObject.transform.DOMove(new Vector3(0, -10, 0), 0.5f).SetRelative(true));
    }
}
