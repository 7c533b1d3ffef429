using System.Collections;
using UnityEngine;

/// <summary>
/// 외계인의 데미지 색상 변화를 조절하는 클래스입니다.
/// </summary>
public class AlienDmg : MonoBehaviour
{
    /// <summary>
    /// 적의 스킨렌더러에서 얻어온 material을 가져옵니다.
    /// </summary>
    public Material mat;

    /// <summary>
    /// 텍스처 원본입니다.
    /// </summary>
    private Texture texOrign;

    /// <summary>
    /// 적에게 데미지를 입혔을 때의 텍스처입니다.
    /// </summary>
    public Texture texDmg;

    /// <summary>
    /// 적에게 화염 대포로 공격을 입혔을 때의 텍스처입니다.
    /// </summary>
    public Texture texFireDmg;

    /// <summary>
    /// 적에게 얼음 대포로 공격을 입혔을 때의 텍스처입니다.
    /// </summary>
    public Texture texFreezeDmg;

    /// <summary>
    /// 스킨렌더러에서 Material을 얻어옵니다.
    /// </summary>
    private void Start()
    {
        // Accessing .material gives this renderer its own material instance, so texture swaps here
        // tint only this enemy and not others sharing the asset.
        mat = GetComponentInChildren<SkinnedMeshRenderer>().material;
        // The original texture is cached once so every damage coroutine can restore it afterwards.
        texOrign = mat.mainTexture;
    }

    /// <summary>
    /// 일반적인 공격에 적용되는 메소드입니다.
    /// </summary>
    public void BulletDmgEffect()
    {
        mat.mainTexture = texDmg;
        StartCoroutine(EndDmgColor());
    }

    /// <summary>
    /// 얼음 대포에 적용되는 메소드입니다.
    /// </summary>
    public void BulletDmgEffect(bool isFreeze)
    {
        // The regular hit texture always flashes first; the freeze flag only decides what follows
        // it after 0.1 seconds.
        mat.mainTexture = texDmg;

        if (!isFreeze)
        {
            StartCoroutine(EndDmgColor());
        }
        else
        {
            StartCoroutine(EndDmgColorFreeze());
        }
    }

    /// <summary>
    /// 화염 대포 공격에 적용되는 메소드입니다.
    /// </summary>
    public void FireDmgEffect()
    {
        mat.mainTexture = texFireDmg;
        StartCoroutine(EndDmgColor());
    }

    /// <summary>
    /// 얼음 대포 공격에 적용되는 메소드입니다.
    /// </summary>
    public void FreezeDmgEffect(bool isFreeze)
    {
        mat.mainTexture = texFreezeDmg;

        // When frozen, no revert is scheduled and those pending from earlier hits are dropped, so
        // the freeze texture stays until EndFreeze is called.
        if (!isFreeze)
            StartCoroutine(EndDmgColor());
        else
            StopAllCoroutines();
    }

    /// <summary>
    /// 데미지 입었을 때 데미지 텍스처에서 기본 텍스처로 돌아옵니다.
    /// </summary>
    private IEnumerator EndDmgColor()
    {
        // Overlapping hits each start their own coroutine, and each one restores the original
        // texture 0.1 seconds after its own hit, unless a freezing hit dropped it.
        yield return new WaitForSeconds(0.1f);
        mat.mainTexture = texOrign;
    }

    /// <summary>
    /// 데미지 입었을 때 데미지 텍스처에서 얼음 텍스처로 바뀝니다.
    /// </summary>
    private IEnumerator EndDmgColorFreeze()
    {
        // This returns to the freeze texture instead of the original, so a frozen enemy keeps
        // looking frozen after a hit flash.
        yield return new WaitForSeconds(0.1f);
        mat.mainTexture = texFreezeDmg;
    }

    /// <summary>
    /// 얼음 텍스처를 지웁니다.
    /// </summary>
    public void EndFreeze()
    {
        mat.mainTexture = texOrign;
    }
}
