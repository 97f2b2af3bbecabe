using UnityEngine;

/**
     \class TheatreIndicator
	 \brief Class for the indicator that is viewed in main page, where all War's are marked



    This class is for the controll that is viewed at the main page. The indicator is an place (controll), 
    where is marked where War up to date condition.
*/
public class TheatreIndicator : MonoBehaviour
{
	/// <summary>
	/// Assigned from outside. No code in this class reads it.
	/// </summary>
	public TheatreOfWar theatre;		///< Each indicator "is" just like TheatreOfWar, we don't need to separate

	public UIButton fullButton;			///< All this Indicator (i.g. the whole control)
	public UITexture icon;				///< Icon on the left side of control (se we don't have UISprite control)
	/// <summary>
	/// The slider reflects which side is winning. NGUI slider values run from 0 to 1.
	/// </summary>
	public UISlider sliderProcess;		///< Big slider that changes depends on who is winning - a general situation

	public UILabel sliderText;			///< Label saying who is winning
	
	// Called when buton is pressed
	public virtual void		OnButton(UIButton src)
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
