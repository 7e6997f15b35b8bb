/*
 * One row in the post list. SetData keeps the post and the popup object, then writes the post's
 * message and item count to their labels; desc is not written here. OnClickGet collects the post
 * through PostSystem.GetPost and then tells the popup's PostPopupHandler.
 */
using PriveLio;
using Data;
using TMPro;
using UnityEngine;

public class PostHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public TextMeshPro desc;
    public TextMeshPro item;
    public TextMeshPro count;

    GameObject parent;
    Data.PostSystem postSystem;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Data.PostSystem _postSystem, GameObject _parent)
    {
        parent = _parent;
        postSystem = _postSystem;

        // Concatenating with string.Empty turns the value into text; a null message becomes an
        // empty label.
        item.text = postSystem.message + string.Empty;
        count.text = postSystem.itemCount + string.Empty;

        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    void OnClickGet()
    {
       PostSystem.GetPost(postSystem);
       // The popup object stored by SetData must carry a PostPopupHandler, so SetData has to run
       // before a click.
       parent.GetComponent<PostPopupHandler>().OnClickGetPost(postSystem);
    }
}
