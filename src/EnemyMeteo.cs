/*
 * Waits half a second, moves this enemy linearly toward dest over ten seconds while its sprites
 * spin, then applies 9999 damage to itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;

public class EnemyMeteo : Enemy
{
    public Vector3 dest = Vector3.zero;

    public EnemyMeteo() { }

    public override void move()
    {
        seqMove = DOTween.Sequence();

        seqMove.AppendInterval(0.5f);
        seqMove.Append(this.gameObject.transform.DOMove(applyDireX(dest), 10.0f).SetEase(Ease.Linear));
        // Join runs this alongside the move, so the relative 1800 degrees gives five full turns
        // across the same ten seconds.
        seqMove.Join(sprites.transform.DORotate(new Vector3(0, 0, 1800), 10, RotateMode.Fast).SetEase(Ease.Linear).SetRelative());

        seqMove.AppendCallback(() =>
        {
            this.addDamage(9999);
        });
    }
}
