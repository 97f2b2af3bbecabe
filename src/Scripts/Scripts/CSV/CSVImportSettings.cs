/*
 * Inspector-editable CSV source settings: the text asset, the value column index and the header
 * lines to skip, exposed read-only to callers.
 */
using UnityEngine;

[System.Serializable]
public class CSVImportSettings
{
    [SerializeField]
    private TextAsset textFile;
    [SerializeField]
    private int colunmIndex;
    [SerializeField]
    private int linesToSkip;

    public TextAsset TextFile { get { return textFile; } }
    public int ColunmIndex { get { return colunmIndex; } }
    public int LinesToSkip { get { return linesToSkip; } }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }
    protected virtual void Awake()
    {

    }
}
