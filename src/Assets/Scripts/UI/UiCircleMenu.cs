using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controla el objeto sobre el que se encontraran distribuidos los distintos botones de los menus
/// </summary>
public class UiCircleMenu : MonoBehaviour
{
	// Vars
	[SerializeField]
	private float animationSpeed = 20f;
	[SerializeField]
	private AnimationCurve radiusAnimationCurve;
	[SerializeField]
	private float mobileLowResolutionScale = 1f;
	[SerializeField]
	private int mobileLowResolutionMinScreenWidth = 1920;
	
	
	private static List<UiCircleMenu> circularMenus = new List<UiCircleMenu>();
	private UiCircleMenuButton[] menuButtons;
	private float currentRadius = 0.01f;
	private bool isHidden = true;
	protected SoundsManager soundManager;
	private float extraScale = 1f;

    // Unity methods
	private void Awake()
	{
		// Cache
		CalculateButtons();
		circularMenus.Add(this);

		HideMenu();

		// Si estamos en baja resolucion escalamos el circulo un poco mas
		if (GlobalManager.Instance.IsRunningOnMobile() && Screen.width < mobileLowResolutionMinScreenWidth)
		{
			extraScale = mobileLowResolutionScale;
		}
	}
	
	private void Update()
	{
		// Comprobamos si somos visibles para interactuar si no estamos draggeando el mapa, si lo es, nos ocultamos
		if (GlobalManager.Instance.camSelector != null)
		{
			if (GlobalManager.Instance.camSelector.CameraDrag)
			{
				HideMenu();
			}
			else
			{
				// Actualizamos las posiciones de los botones
				Reposition();
			}
		}
    }

	// Metodos
	// Muestra el menu en el origen
	public void ShowMenu()
	{
		ShowMenu(Vector3.zero);
	}

	public void ShowMenu(Vector3 menuCenter)
	{
		if (!ShouldShowMenu())
		{
			return;
		}
	
		// Seteamos y activamos el circulo
		currentRadius = 0.0f;
		isHidden = false;
		gameObject.transform.position = menuCenter;
		Reposition();

		// Miramos si los botones estan ocultos.
		if (menuButtons != null)
		{
			foreach (UiCircleMenuButton menuButton in menuButtons)
			{
				menuButton.gameObject.SetActive(true);
				menuButton.RefreshButtonState();
				
				if (menuButton.ShowInMenu)
				{
					menuButton.ShowButton();					
				}
				else
				{
					menuButton.gameObject.SetActive(false);
				}
			}
		}

		if (soundManager == null)
		{
			soundManager = GlobalManager.Instance.SoundManager;
		}
		
		if (soundManager != null)
		{
			soundManager.PlayOpenCircularMenuSound();
		}
	}

	public static void HideAllMenus()
	{
		for (int i = circularMenus.Count - 1; i >= 0; i--)
		{
			circularMenus[i].HideMenu();
		}
	}

	public void HideMenu()
	{
		// Miramos si los botones estan ocultos.
		if (menuButtons != null && !isHidden)
		{
			// Ocultamos el menu
			foreach (UiCircleMenuButton menuButton in menuButtons)
			{
				menuButton.HideButton();
			}
		}
		
		isHidden = true;
	}

	public void CalculateButtons()
	{
		menuButtons = GetComponentsInChildren<UiCircleMenuButton>(true);
		
		// Ponemos el objeto al que ocultaremos
		if (menuButtons != null)
		{
			foreach (var menuButton in menuButtons)
			{
				menuButton.CurrentMenu = this;
			}
		}
	}

	// Recalcula la posicion de todos los botones del circulo
	private void Reposition()
	{
		if (menuButtons != null)
		{
			int numButtons = menuButtons.Length - GetInactiveButtonsNumber();
			float targetRadius = radiusAnimationCurve.Evaluate(numButtons) * extraScale;
			currentRadius = Mathf.Lerp(currentRadius, targetRadius, Time.deltaTime * animationSpeed);		
			
			int currIndex = 0;	
			foreach (UiCircleMenuButton menuButton in menuButtons)
			{
				// Actualizamos la visibilidad del boton si hay cambios
				if (!isHidden && menuButton.ShowInMenu != menuButton.gameObject.activeSelf)
				{
					menuButton.gameObject.SetActive(menuButton.ShowInMenu);
				}

				// Si se debe mostrar este menu, movemos el boton a la posicion que le corresponde dentro del circulo
				if (menuButton.ShowInMenu)
				{
					currIndex++;
					
					float coeff = (float)currIndex / numButtons;
					float angle = coeff * Mathf.PI * 2;
						
					float x = Mathf.Sin(angle) * currentRadius;
					float y = Mathf.Cos(angle) * currentRadius;
				
					Vector3 newPos = new Vector3(x, y, 0) + gameObject.transform.position;
    				menuButton.gameObject.transform.position = newPos;
				}
			}
		}
	}

	private int GetInactiveButtonsNumber()
	{
		int inactiveCounter = 0;
		
		// Contamos los botones que no se muestran
		if (menuButtons != null)
		{
			foreach (var menuButton in menuButtons)
			{
				if (!menuButton.ShowInMenu)
				{
					inactiveCounter++;
				}
			}
		}
			
		return inactiveCounter;
	}

	// Propiedades
	public Vector3 Position 
	{
		get
		{
			return gameObject.transform.position;
		}
	}

	// Comportamiento por contexto
	private bool ShouldShowMenu()
	{
		MapContextView contexViewer = GlobalManager.Instance.WorldData.MapContextView;
		switch (contexViewer.CurrentContex)
		{
			// En estos contextos miraremos si mostramos el menu contexto
			case MapContextView.ContexView.TERRAIN:
			case MapContextView.ContexView.POLITIC:
			case MapContextView.ContexView.RELATION:
			case MapContextView.ContexView.SOCIETY:
			case MapContextView.ContexView.COMERCE:
			case MapContextView.ContexView.SCORE:
			{
				return true;
			}
			
			default:
			return false;
		}
	}
}
