/*
 * A serializable record that pairs a project id with a position, a single project view and an
 * industry profile view. The position field has neither SerializeField nor public access, so Unity
 * does not save it and it exists only at runtime.
 */
using System;
using UnityEngine;


[Serializable]
public class UiProjectPosition
{
    [SerializeField]
    private string projectId;
    public string ProjectId
    {
        get { return projectId; }
        set { projectId = value; }
    }

    private Vector3 projectPosition;
    public Vector3 ProjectPosition
    {
        get { return projectPosition; }
        set { projectPosition = value; }
    }

    [SerializeField]
    private UiSingleProjectView projectView;
    public UiSingleProjectView ProjectView
    {
        get => projectView;
        set { projectView = value; }
    }

    [SerializeField]
    private UiIndustryProfileView industryProfileView;
    public UiIndustryProfileView IndustryProfileView
    {
        get => industryProfileView;
        set { industryProfileView = value; }
    }
}
