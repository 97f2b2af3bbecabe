/*
 * Holds the settings for national projects: the project categories, the base number of
 * implementation slots with extra slots per score rank, the definition setup tool, and the popup
 * titles and texts. Each value sits in a private serialized field behind a plain get-and-set
 * property, so the inspector and code see the same data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
		
[Serializable]
public class NationalProjectsList : ScriptableObject
{
		/// <summary>
		/// Pairs a score-rank threshold with a number of extra slots; this class does no comparison
		/// or sum.
		/// </summary>
		[Serializable]
		public class ScoreRankSlots
		{
				[SerializeField]
				int scoreRankHigherOrEqual;
				[SerializeField]
				int additionalSlots;
	 	
				public int ScoreRankHigherOrEqual {
					get {
						return scoreRankHigherOrEqual;
					}
					set {
						scoreRankHigherOrEqual = value;
					}
				}
				public int AdditionalSlots {
					get {
						return additionalSlots;
					}
					set {
						additionalSlots = value;
					}
				}
		}
	
		[SerializeField]
		Sprite slotIconOnPopup;
	
		[SerializeField]
		string missingSlotsTilteKey = "Missing slots";
		[SerializeField]
		 string missingSlotsPopupText = "Available slots {0} / {1}";
	
	

		[SerializeField]
		int projectImplementationSlots = 3;
		public Sprite SlotIconOnPopup {
				get {
					return slotIconOnPopup;
				}
				set {
					slotIconOnPopup = value;
				}
		}

		public string MissingSlotsTilteKey {
				get {
					return missingSlotsTilteKey;
				}
				set {
					missingSlotsTilteKey = value;
				}
		}

		public string MissingSlotsPopupText {
				get {
					return missingSlotsPopupText;
				}
				set {
					missingSlotsPopupText = value;
				}
		}

		public int ProjectImplementationSlots {
				get {
					return projectImplementationSlots;
				}
				set {
					projectImplementationSlots = value;
				}
		}

		[SerializeField]
		List<ScoreRankSlots>scoreForRank;
	
		[SerializeField]
		List<NationalProjects> projetCategories = new List<NationalProjects> ();
		public List<ScoreRankSlots> ScoreForRank {
				get {
					return scoreForRank;
				}
				set {
					scoreForRank = value;
				}
		}

		public List<NationalProjects> ProjetCategories {
				get {
					return projetCategories;
				}
				set {
					projetCategories = value;
				}
		}

		/// <summary>
		/// An auto-property, so Unity does not serialize it, and it starts false on every load.
		/// </summary>
		public bool ShowUniqueProjectsSettings { get; set; }
	
		[SerializeField]
		string uniqueProjectPopupTitle = "Unique project";

		public string UniqueProjectPopupTitle {
				
				get {
						return uniqueProjectPopupTitle;
				}

				set {
						uniqueProjectPopupTitle = value;
				}
		}
	
		[SerializeField]
		string uniqueProjectImplementedByOther = "{0} implemented {1}";

		public string UniqueProjectImplementedByOther {
				
				get {
						return uniqueProjectImplementedByOther;
				}
				
				set {
						uniqueProjectImplementedByOther = value;
				}
		}
		[SerializeField]
		string uniqueProjectImplementedSuccess = "{0} implementation success";

		public string UniqueProjectImplementedSuccess {

				get {
						return uniqueProjectImplementedSuccess;
				}
				
				set {
						uniqueProjectImplementedSuccess = value;
				}
		}
		
		[SerializeField]
		string alreadyImplementingTitleKey = "PROJECT_ALREADY_IMPLEMENTING_TITLE_KEY";
		
		public string AlreadyImplementingTitleKey {
			get {
				return alreadyImplementingTitleKey;
			}
			set {
				alreadyImplementingTitleKey = value;
			}
		}
		[SerializeField]
		string alreadyImplementingTextKey = "PROJECT_ALREADY_IMPLEMENTING_TEXT_KEY";
	
		public string AlreadyImplementingTextKey {
			get {
				return alreadyImplementingTextKey;
			}
			set {
				alreadyImplementingTextKey = value;
			}
		}

		#region Tree in Shortcut proj

		/// <summary>
		/// Hidden in the inspector but still serialized because of SerializeField.
		/// </summary>
		[SerializeField][HideInInspector]
		ProjectDefinitionSetupTool definitionSetup;

        public ProjectDefinitionSetupTool DefinitionSetup {
			get {
				return definitionSetup;
			}
			set {
				definitionSetup = value;
			}
		}
		#endregion

}
