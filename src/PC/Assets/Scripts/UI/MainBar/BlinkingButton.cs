using UnityEngine;
using UnityEngine.UI;

public class BlinkingButton : UiContextLockedButton
{
    #region ----------------------------[ Fields ]----------------------------------
    /// <summary>
    /// Цвет панели мигания.
    /// </summary>
    Color blinkColor = Color.red;
    /// <summary>
    /// Анимация мигания.
    /// </summary>
    [SerializeField]
    AnimationCurve alphaAnimation;
    /// <summary>
    /// Спрайт для мигания.
    /// </summary>
    [SerializeField]
    Image blinkSprite;
    /// <summary>
    /// Есть ли мигание.
    /// </summary>
    bool isBlinking = false;
    /// <summary>
    /// Время мигания.
    /// </summary>
    float blinkTime = 0;
    #endregion

    #region ------------------------[ Unity events functions ]--------------------------
    /// <summary>
    /// Инициализация.
    /// </summary>
    protected virtual void Start() {
		blinkColor.a = 0;
		blinkSprite.color = blinkColor;
	}
	
    /// <summary>
    /// Кадровое обновление.
    /// </summary>
    protected virtual void FixedUpdate() {
		if (isBlinking == true) {
			blinkTime += Time.deltaTime;
			if (blinkTime > 1f) {
				blinkTime = blinkTime - 1f;
			}
			blinkColor.a = alphaAnimation.Evaluate(blinkTime);
			blinkSprite.color = blinkColor;
		}
	}
	#endregion

    #region ----------------------------[ Mehodes ]---------------------------------
    /// <summary>
    /// Начать мигание.
    /// </summary>
    public virtual void StartBlink() {
		if (isBlinking == false) {
			isBlinking = true;
			blinkTime = 0;
		}
	}
	
    /// <summary>
    /// Остановить мигание.
    /// </summary>
    protected virtual void StopBlink() {
		isBlinking = false;
		blinkColor.a = 0;
		blinkSprite.color = blinkColor;
	}
	#endregion
}
