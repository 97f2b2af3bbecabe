using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Провайдер параметров всех игроков игры. 
/// </summary>
public class ParameterProvider : MonoBehaviour
{
	//------------------------------------------------------------------------
	#region Member

	/// <summary>
	/// Все зарегистрированые формулы параметров. 
	/// </summary>
	[HideInInspector]
	[SerializeField]
	List<BaseParameter> parameters = new List<BaseParameter>();

	/// <summary>
	/// Список вариантов шаблонов флагов для нового игрока.
	/// </summary>
	[SerializeField]
	List<Texture> flagTemplatesForNewCountry = new List<Texture>();

#region ParameterTypes

	public enum ParameterMappingType
	{
		NONE = 0,
		PLAYER_SCORE,
		PLAYER_ACTION_POINTS,
		PLAYER_POPULATION,
		PLAYER_WARMONGER,
		PLAYER_WAR_EXHAUSTION,
		PLAYER_MONEY,
		PLAYER_DEBT,
		PLAYER_GDP,
		PLAYER_RESOURCES,
		PLAYER_UNEMPLOYMENT,
		PLAYER_TAX_RATE,
		PLAYER_HDI,
		PLAYER_ECONOMY_CONTROL,
		PLAYER_PERSONAL_CONTROL,
		PLAYER_MILITARISM,
		PLAYER_POLITIC_SYSTEM,
		PLAYER_ARMY_POWER,
		PLAYER_ARMY_COSTS,
		PLAYER_RELATION,
		PLAYER_UNHAPPY,
        PLAYER_TRADE,
        PLAYER_CUSTOM_SETTINGS,
		PLAYER_STOCK_EXCHANGE,
        PLAYER_NUCLEAR_POTENTIAL,
        PLAYER_PROGRAMS,
		PLAYER_ECONOMIC_DEVELOPMENT,
        PLAYER_BUILDINGS
	}

#endregion

	/// <summary>
	/// Типы классов для каждого типа параметра
	/// </summary>
	static List<Type> classTypes = new List<Type>();

	/// <summary>
	/// Список объектов для получения значений без необходимости создавать объекты игроков и брать их параметры.
	/// </summary>
	static Dictionary<Type, BaseParameter> emptyShellParameters = new Dictionary<Type, BaseParameter>();

	/// <summary>
	/// Int для того чтобы обвозименность могла понять какое свойство нам нужно использовать
	/// </summary>
	[HideInInspector]
	public int propertyMapping;

	/// <summary>
	/// Int для того чтобы обвозимости могли понять какое свойство используeтся как модификатор
	/// </summary>
	[HideInInspector]
	public int modifierMapping;

	#endregion
	//------------------------------------------------------------------------
	#region Properties

	public List<BaseParameter> Parameters
	{
		get
		{
			return this.parameters;
		}
	}

	public List<Texture> FlagTemplatesForNewCountry
	{
		get
		{
			return flagTemplatesForNewCountry;
		}
	}
	#endregion
	//------------------------------------------------------------------------
	#region Main functions

	public void LoadLocalization()
	{
		LanguageManager lang = LanguageManager.Instance;
		
		foreach(BaseParameter parameter in this.Parameters)
		{
			parameter.InternalName = lang.GetValue(parameter.LocalizationKey);
			foreach(ParameterModifier modifier in parameter.StaticModificator)
			{
				modifier.InterialName = lang.GetValue(modifier.LocalizationKey);
			}
			
			foreach(BaseParameter.ElementsVisualisation element in parameter.Visualisations)
			{
				element.InternalName = lang.GetValue(element.LocalizationKey);
			}
		}
	}

	/// <summary>
	/// Создать параметр.
	/// </summary>
	/// <param name="propertyMapping">Тип параметра.</param>
	/// <param name="owner">Владелец параметра.</param>
	/// <param name="valueType">Тип значения параметра.</param>
	/// <returns>Новый параметр.</returns>
	public BaseParameter CreateParameter(ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner, BaseParameter.ValueType valueType = BaseParameter.ValueType.CUSTOM_CLASS)
	{
		if(classTypes.Count == 0)
		{
			MapParameterTypes();
		}

		BaseParameter parameter = null;

		if(valueType == BaseParameter.ValueType.CUSTOM_CLASS) // Если параметр кастомный то создаём тип нужного класса.
		{
			Type parameterClassType = classTypes[(int)propertyMapping];

			System.Reflection.ConstructorInfo ctor = parameterClassType.GetConstructor(new Type[]{typeof(ParameterProvider.ParameterMappingType), typeof(GlobalPlayer)});
			if(ctor != null)
			{
				parameter = (BaseParameter)ctor.Invoke(new object[]{propertyMapping, owner});
			}
		}
		else // иначе, создаем игровой, в зависимости от типа
		{
			switch(valueType)
			{
			case BaseParameter.ValueType.INTEGER:
				parameter = new IntParameter(propertyMapping, owner);
				break;
			case BaseParameter.ValueType.FLOAT:
				parameter = new FloatParameter(propertyMapping, owner);
				break;
			}
		}

		if(parameter != null)
		{
			parameter.CreateModificators();
		}

		return parameter;
	}

	/// <summary>
	/// Создать параметр по описанию определённого типа
	/// </summary>
	/// <returns>The parameter.</returns>
	/// <param name="propertyMapping">Property mapping.</param>
	/// <param name="owner">Модификаторы.</param>
	/// <param name="valueType">Тип значения параметра.</param>
	public BaseParameter GetParameter(ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner, BaseParameter.ValueType valueType = BaseParameter.ValueType.CUSTOM_CLASS)
	{
		BaseParameter parameter = CreateParameter(propertyMapping, owner, valueType);
		BaseParameter parameterDefinition = GetParameterDefinition(propertyMapping);

		if(parameterDefinition != null)
		{
			parameter.CopyFromDefinition(parameterDefinition);
		}

		return parameter;
	}

	/// <summary>
	/// Поулчить описание определённого параметра
	/// </summary>
	/// <returns>The parameter definition.</returns>
	/// <param name="propertyMapping">Тип параметра.</param>
	public BaseParameter GetParameterDefinition(ParameterProvider.ParameterMappingType propertyMapping)
	{
		BaseParameter finder = parameters.Find(delegate(BaseParameter currentDefinition) {
			return currentDefinition.PropertyMapping == propertyMapping;
		});

		return finder;
	}

	/// <summary>
	/// Создать параметр. - только для обработки его полей и модификаторов.
	/// </summary>
	/// <param name="parameterType">Тип параметра</param>
	/// <returns>Параметр.</returns>
	public static BaseParameter GetParameterDescriptionShell(ParameterProvider.ParameterMappingType parameterType)
	{
		if(classTypes.Count == 0)
		{
			MapParameterTypes();
		}

		Type parameterClassType = classTypes[(int)parameterType];
		BaseParameter parameter = GetEmptyShellParameter(parameterClassType, parameterType);

		return parameter;
	}

	/// <summary>
	/// Получить типы параметров.
	/// </summary>
	/// <returns>Тип значения.</returns>
	/// <param name="parameterType">Тип параметра.</param>
	/// <param name="modificatorsType">Output.</param>
	/// <param name="elementsType">Output.</param>
	public static BaseParameter.ValueType GetParamtersTypes(ParameterProvider.ParameterMappingType parameterType, out Type modificatorsType, out Type elementsType)
	{
		modificatorsType = null;
		elementsType = null;

		BaseParameter parameter = ParameterProvider.GetParameterDescriptionShell(parameterType);

		if(parameter != null)
		{
			modificatorsType = parameter.ModifierTypes;
			elementsType = parameter.ParameterFields;
			return parameter.ParameterValueType;
		}

		return BaseParameter.ValueType.CUSTOM_CLASS;
	}

	/// <summary>
	/// Получить нужный параметр 
	/// </summary>
	/// <returns>The paramter shell.</returns>
	public static Type GetParamtersModificators(ParameterProvider.ParameterMappingType parameterType)
	{
		if(classTypes.Count == 0)
		{
			MapParameterTypes();
		}

		Type parameterClassType = classTypes[(int)parameterType];
		BaseParameter parameter = ParameterProvider.GetEmptyShellParameter(parameterClassType, parameterType);

		if(parameter != null)
		{
			return parameter.ModifierTypes;
		}

		return null;
	}

	/// <summary>
	/// Получить элементы параметра .
	/// </summary>
	/// <returns>The paramters elements.</returns>
	public static Type GetParamtersElements(ParameterProvider.ParameterMappingType parameterType)
	{
		if(classTypes.Count == 0)
		{
			MapParameterTypes();
		}

		Type parameterClassType = classTypes[(int)parameterType];

		BaseParameter parameter = GetEmptyShellParameter(parameterClassType, parameterType);
		if(parameter != null)
		{
			return parameter.ParameterFields;
		}

		return null;
	}

	/// <summary>
	/// Позвращает структуру параметра игрока необходимого типа.
	/// </summary>
	/// <returns>Параметры игрока.</returns>
	/// <param name="player">Игрок.</param>
	/// <param name="type">Тип параметра.</param>
	public static BaseParameter GetPlayerParameter(GlobalPlayer player, ParameterProvider.ParameterMappingType type)
	{
		if(player == null)
		{
			return null;
		}

		return player.GetParameter(type);
	}

	/// <summary>
	/// Возвращает пустой параметр- для того чтобы получить его параметры поля. без задания каких либо перменных.
	/// </summary>
	/// <returns>The empty shell parameter.</returns>
	/// <param name="objectType">Тип.</param>
	/// <param name="parameterType">Параметр.</param>
	static BaseParameter GetEmptyShellParameter(Type objectType, ParameterProvider.ParameterMappingType parameterType)
	{
		BaseParameter parameter = null;
		
		emptyShellParameters.TryGetValue(objectType, out parameter);
		if(parameter == null)
		{
			System.Reflection.ConstructorInfo ctor = objectType.GetConstructor(new Type[]{typeof(ParameterProvider.ParameterMappingType), typeof(GlobalPlayer)});
			if(ctor != null)
			{
				parameter = (BaseParameter)ctor.Invoke(new object[]{parameterType, null});
				
				emptyShellParameters.Add(objectType, parameter);
			}
		}
		
		return parameter;
	}

	/// <summary>
	/// Заполняет массив классов для инициализации параметров.
	/// </summary>
	static void MapParameterTypes()
	{
		classTypes.Add(typeof(BaseParameter));
		classTypes.Add(typeof(PlayerScorePoints));
		classTypes.Add(typeof(PlayerActionPoints));
		classTypes.Add(typeof(PlayerPopulation));
		classTypes.Add(typeof(PlayerWarmonger));
		classTypes.Add(typeof(PlayerWarExhaustion));
		classTypes.Add(typeof(PlayerMoney));
		classTypes.Add(typeof(PlayerDebt));
		classTypes.Add(typeof(PlayerGDP));
		classTypes.Add(typeof(PlayerResources));
		classTypes.Add(typeof(PlayerUnemployment));
		classTypes.Add(typeof(PlayerTaxes));
		classTypes.Add(typeof(PlayerHDI));
		classTypes.Add(typeof(PlayerEconomyControl));
		classTypes.Add(typeof(PlayerPersonalControl));
		classTypes.Add(typeof(PlayerMilitarism));
		classTypes.Add(typeof(PlayerPoliticSystem));
		classTypes.Add(typeof(PlayerArmyPower));
		classTypes.Add(typeof(PlayerArmyCosts));
		classTypes.Add(typeof(PlayerRelation));
		classTypes.Add(typeof(PlayerUnhappy));
        classTypes.Add(typeof(PlayerTrade));
        classTypes.Add(typeof(PlayerCustomSettings));
		classTypes.Add(typeof(PlayerStockExchange));
        classTypes.Add(typeof(PlayerNuclearPotential));
        classTypes.Add(typeof(PlayerPrograms));
		classTypes.Add(typeof(PlayerEconomicDevelopment));
        classTypes.Add(typeof(PlayerBuildings));
	}

	#endregion
}
