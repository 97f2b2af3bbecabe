using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boton del circulo del menu.
/// </summary>
public class UiCircleMenuButton : UiBasicView
{	
	// Variables
	[SerializeField]
	private Button button;
	[SerializeField]
	protected Image icon;
	
	// Variables privadas
	protected SoundsManager soundManager;
	private TweenScale tweenScale;
	private EventDelegate onAnimationFinish;
	private bool hideMe;
	protected GlobalManager CurrentGlobalManager;
	private bool isEnabled = true;

	// Propiedades generales
	public UiCircleMenu CurrentMenu { get; set; }
	public bool ShowInMenu { get; protected set; }
	
	public bool IsEnabled
	{
		get
		{
			return isEnabled && !IsForceDisabled;
		}
		set
		{
			isEnabled = value;
		}
	}
	
	// Propiedades heredadas dle manager global
	protected GlobalPlayer Player
	{
		get
		{
			return CurrentGlobalManager.Player;
		}
	}
	
	protected bool IsPlayerSelected
	{
		get
		{
			return SelectedPlayer != null;
		}
	}
	
	protected GlobalPlayer SelectedPlayer
	{
		get
		{
			return CurrentGlobalManager.camSelector.SelectedPlayer;
		}
	}

	protected ProvinceOnMap SelectedProvince
	{
		get
		{
			return CurrentGlobalManager.camSelector.SelectedProvince;
		}
	}

    public Button CurrButton
    {
        get
        {
            return button;
        }
    }

	public bool IsForceDisabled { get; set; }


	// Unity overried methods
	protected override void Awake()
	{
		base.Awake();
		
		// Cache
		CurrentGlobalManager = GlobalManager.Instance;
		
		// Activo y mostrado por defecto
		IsEnabled = true;
		ShowInMenu = true;
		
		// Cache
		tweenScale = GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			// Enchufamos la funcion de ocultado al terminar la animacion
			onAnimationFinish = new EventDelegate(HideSelf);
			tweenScale.SetOnFinished(onAnimationFinish);
		}
		
	}

	protected override void Update()
    {
		base.Update();
		
		// Ponemos el estado
		UpdateButtonState();
		
		// Activamos o desactivamos el estado del boton
		ToggleEnabled();
    }

	// Tooltip-type methods
    protected override bool SetupTooltip()
    {
        // Creamos el tooltip
        CurrTooltip.Clear();
        CurrTooltip.SetLine(null, null);
        CurrTooltip.AddLine(TooltipBasicText, null, false);

		// Resto de lineas
		UpdateButtonTooltip();
        
        return true;
    }
    
	protected virtual void UpdateButtonTooltip()
	{
		
	}

	// Eventos del ratón
	public virtual void ButtonAction()
	{
		// Obtenemos el manager de sonido
		if (soundManager == null)
		{
			soundManager = GlobalManager.Instance.SoundManager;
		}
		
		if (soundManager != null)
		{
			if (IsEnabled)
				soundManager.PlayCirculatMenuClick();
			else
				soundManager.PlayCirculatInactiveMenuClick();
		}
	}
	
	// Eventos del raton
	public override void OnPointerEnter (UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		
		// Obtenemos el manager de sonido
		if (soundManager == null)
		{
			soundManager = GlobalManager.Instance.SoundManager;
		}
		
		if (soundManager != null)
		{
			soundManager.PlayCircularHoverMenuClick();
		}
	}
	
	// Virtual methods//
	protected virtual void UpdateButtonState()
	{
		
	}
	
	public void RefreshButtonState()
	{
		UpdateButtonState();
	}
	
	// Metodos
	public void ShowButton()
	{
		// Mostramos la animacion de los botones
		if (tweenScale != null)
		{
			hideMe = false;
			ToggleEnabled();
			tweenScale.PlayForward();
		}	
		else
		{
			gameObject.SetActive(true);
		}
	}

	public void HideButton()
	{
		// Ocultamos los botones con la animacion
		if (tweenScale != null)
		{
			hideMe = true;
			tweenScale.PlayReverse();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public void HideSelf()
	{
		if (hideMe)
		{
			gameObject.SetActive(false);
		}
	}
	
	protected void ToggleEnabled()
	{
		if (IsEnabled)
		{
			button.targetGraphic.color = Color.white;
		}
		else
		{
			button.targetGraphic.color = Color.gray;
		}
	}
}
