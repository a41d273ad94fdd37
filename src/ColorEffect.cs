/*
 * Plays a territory fill: a tinted cover texture for the nation is drawn above the parent texture,
 * and a mask sprite grows from maskPos to reveal it. After that the fill colour is copied onto the
 * parent texture and the effect returns to the pool.
 */
using UnityEngine;
using System.Collections;

public class ColorEffect : MonoBehaviour {
    [SerializeField]
    UITexture nation_texture;
    UITexture baseTexture;
    [SerializeField]
    GameObject mask;

    public void PlayColorEffect(string nationName, Color32 fillColor, Vector3 maskPos)
    {
        baseTexture = GetComponentInParent<UITexture>();
        transform.localPosition = Vector3.zero;
        nation_texture.mainTexture = Resources.Load("Texture/" + SceneSingleton<GameManager>.Instance.resourcePathPrefix + "/Cover/" + nationName) as Texture;
        nation_texture.color = fillColor;
        nation_texture.MakePixelPerfect();
        nation_texture.depth = baseTexture.depth + 1;

        mask.transform.localScale = Vector3.zero;
        mask.transform.localPosition = maskPos;

        // The mask side is twice the longer side of the texture, so a 300×200 cover gets a 600×600
        // mask that reaches past every edge from any point inside it.
        int nationWidth = nation_texture.width;
        int nationHeight = nation_texture.height;

        int nationSize = nationWidth;
        if (nationWidth < nationHeight)
            nationSize = nationHeight;

        UISprite maskSprite = mask.GetComponent<UISprite>();
        maskSprite.width = nationSize * 2;
        maskSprite.height = nationSize * 2;

        // Drawn at the same depth as the cover, one above the parent texture.
        maskSprite.depth = baseTexture.depth + 1;


        StartCoroutine(PlayAnimationCorrutine());
    }
	/// <summary>
	/// Runs three scale steps in sequence: 0.025 to 0.03, 0.03 to 0.02 over 0.25 s each, then 0.02
	/// to full size over 0.35 s, 0.85 s in all. The parent colour changes only after the reveal
	/// finishes.
	/// </summary>
	IEnumerator PlayAnimationCorrutine () {
        TransformBehaviour m_tb = mask.GetComponent<TransformBehaviour>();

        if (m_tb == null)
        {
            m_tb = mask.AddComponent<TransformBehaviour>();
        }
        yield return m_tb.TScaleCoroutine(new TransformData<float>(0.025f, 0.03f, 0.25f, TransformMethod.Linear));
        yield return m_tb.TScaleCoroutine(new TransformData<float>(0.03f, 0.02f, 0.25f, TransformMethod.Linear));
        yield return m_tb.TScaleCoroutine(new TransformData<float>(0.02f, 1f, 0.35f, TransformMethod.EaseIn));
        GetComponentInParent<UITexture>().color = nation_texture.color;
        GameObjectPool.Destroy(gameObject);
	}
}
