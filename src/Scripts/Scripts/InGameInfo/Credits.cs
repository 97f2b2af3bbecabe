/*
 * Scene singleton holding the credits list; on Start each entry resolves its displayed heading.
 */
using UnityEngine;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
    private static Credits instance;

    [SerializeField]
    private List<CreditsMemeber> members = new List<CreditsMemeber>();

    public static Credits Instance { get { return instance; } }
    /// <summary>
    /// Returns the serialized list itself rather than a copy.
    /// </summary>
    public List<CreditsMemeber> Members { get { return members; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        foreach (CreditsMemeber m in members)
            m.Localize();
    }

    [System.Serializable]
    public class CreditsMemeber
    {
        public enum Type
        {
            Member,
            Company
        }

        [SerializeField]
        private Type memberType;
        [SerializeField]
        private string functionsKey;
        private string functionsName;
        [SerializeField]
        private List<string> peoplesNames = new List<string>();

        public string FunctionsName { get { return functionsName; } }
        public List<string> PeoplesNames { get { return peoplesNames; } }
        public Type MemberType { get { return memberType; } }

        /// <summary>
        /// Member entries treat functionsKey as a LanguageManager key and store the translated
        /// text, while Company entries show functionsKey verbatim. functionsName is not serialized,
        /// so it stays null until this runs.
        /// </summary>
        public void Localize()
        {
            if (memberType == Type.Member)
                functionsName = LanguageManager.Instance.GetValue(functionsKey);
            else if (memberType == Type.Company)
                functionsName = functionsKey;
        }
    }
}
