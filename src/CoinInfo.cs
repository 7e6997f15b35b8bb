/*
 * Shows the player's "gemcoin" balance in a TextMeshPro label and plays a reward animation of
 * coins flying into the coin icon while the number counts up. Enabling subscribes to Wallet item
 * changes and waits for Wallet.IsValid before the first refresh; disabling unsubscribes.
 * CoinAnimation first shows the balance minus the granted amount and spawns staggered coin
 * widgets, either along a spline or from a fixed point. Once the first coin arrives, HOTween
 * drives the field num up to the full balance, and the callback fires only after every coin widget
 * has reported completion.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Holoville.HOTween;
using System;
using PriveLio;

public class CoinInfo : MonoBehaviour
{
    public GameObject   bg;                         // BG위젯에 코인을 붙여서 넘겨 줘야 하는 경우가 있다,,
    public TextMeshPro  coincount;
    public UnityEngine.GameObject   coinIcon;
    /// <summary>
    /// HOTween tweens this field by its string name "num", so it must stay a public float with this
    /// exact name.
    /// </summary>
    [HideInInspector]
    public float        num;

    //--------------------------------------------------------------------------------
    void OnEnable()
    {
        // Paired with the removal in OnDisable so repeated enable cycles never register the
        // handler twice.
        Wallet.itemChangedCallback += OnChangedItem;
        StartCoroutine( CoStart() );
    }    
    void OnDisable()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }
    IEnumerator CoStart()
    {
        // Polls once per frame until the wallet is ready, so the count is never read earlier.
        while( Wallet.IsValid() == false )
            yield return new WaitForEndOfFrame();

        SetChangeItem();        
    }
    void SetChangeItem()
    {
        var coinCount = Wallet.GetItemCount( "gemcoin" );

        // The custom format "#,###" turns 0 into an empty string, hence the explicit "0"; 1234567
        // becomes "1,234,567".
        coincount.text = ( coinCount == 0 ) ? "0" : string.Format( "{0:#,###}", coinCount );
    }
	/// <summary>
	/// The item and count arguments are ignored; any wallet change re-reads the gemcoin total.
	/// </summary>
	void OnChangedItem( InventoryItem item, int count )
    {                
        SetChangeItem();
    }

    //--------------------------------------------------------------------------------
    void OnClickStore()
    {
        BMSoundHelper.Play( "button_click", false, 1f );        
        Scene.ShowPopup( "StorePopup", null, null );
    }

    #region - CoinAnimation -

    public void StartCoinGap( int coinCount )
    {
        // The wallet already includes the reward, so this shows the pre-reward figure: a balance
        // of 500 with coinCount 120 displays "380".
        var curCoinCount = Wallet.GetItemCount( "gemcoin" ) - coinCount;
        coincount.text = (curCoinCount == 0) ? "0" : string.Format( "{0:#,###}", curCoinCount );
    }


	public void CoinAnimation( BezierSpline spline, int aniCnt, int curveCount, int coinCount, Action callback )
    {
        StartCoroutine( CoCoinAnimation( spline, Vector3.zero, aniCnt, curveCount, coinCount, callback ) );
    }

    // spline 이 없는 경우 처리
    public void CoinAnimation( Vector3 position, int aniCnt, int curveCount, int coinCount, Action callback )
    {
        StartCoroutine( CoCoinAnimation( null, position, aniCnt, curveCount, coinCount, callback ) );
    }

	IEnumerator CoCoinAnimation( BezierSpline spline, Vector3 position, int aniCnt, int curveCount, int coinCount, Action callback )
    {
        // Starting value for the count-up, which is the wallet total minus the amount being
        // animated in.
        var prevCoinCount = Wallet.GetItemCount( "gemcoin" ) - coinCount;
        coincount.text = (prevCoinCount == 0) ? "0" : string.Format( "{0:#,###}", prevCoinCount );
        // Shared by every coin's completion closure; each arriving widget adds one.
        var completeCount = 0;

        // 코인하나가 움직이고 (ClearCoinHandler) coinCount 만큼 텍스트는 늘릴 수 있도록 한다    
		if( spline != null )
        {
            // Offset from the spline origin to the icon, with both points flattened to z = -20,
            // passed to AddCurve2 as the new segment.
            var gap = new Vector3(coinIcon.transform.position.x, coinIcon.transform.position.y, -20)
                - new Vector3(spline.transform.position.x, spline.transform.position.y, -20);

            // When the spline already holds curveCount or more curves, RemoveCurve runs before the
            // new segment is appended.
            if( spline.CurveCount >= curveCount )
            {
                spline.RemoveCurve();
                spline.AddCurve2( gap );
            }
            else
            {
                spline.AddCurve2( gap );
            }

            // Twenty samples at distances 0, 0.05 … 0.95, plus a final slot set to the icon
            // position so the path ends exactly on it.
            var path = new Vector3[ 21 ];

            // 지정한 곡선을 따라 움직이도록
            for( int j = 0; j < 20; j++ )
            {
                path[j] = spline.GetPointByDistance( j * (1.0f / 20.0f ) );                
                path[j].z = -20.0f;
            }

            path[path.Length - 1] = new Vector3(coinIcon.transform.position.x, coinIcon.transform.position.y, -20);

            BMSoundHelper.Play( "coin", false, 1f );
            
            // spline이 있는 경우 모든 코인은 지정된 경로를 따라 아이콘 위치로 날아간다 
            for ( int i = 0; i < aniCnt; i++ )
            {
				var coinWidget = Widget.Create<ClearCoinHandler>();
                coinWidget.transform.parent = transform.parent;
                coinWidget.transform.position = new Vector3(spline.transform.position.x, spline.transform.position.y, -20);
                coinWidget.name = "clearCoin";
                
                coinWidget.SetData( coinIcon.transform.position, 1.0f, 0.3f, 0, (count) => 
                {
                    ++completeCount;
                }, path);

                // Coins are staggered 0.15 s apart, so aniCnt 5 spawns over 0.75 s.
                yield return new WaitForSeconds( 0.15f );
            }

            // 첫 코인이 도착할 때까지 기다린다                     
            while ( completeCount < Mathf.Min( 1, aniCnt ) )
                yield return new WaitForEndOfFrame();            
        }
        else
        {
            // spline이 없는 경우 모든 코인은 target 위치로 부타. 처음부터 화면에 있던 위치에서 이동.
            // 부티의 경우 코인이 작으므로 coinCount 만큼 텍스트는 늘릴 수 있도록 하고 개별로 코인은 날아간다
            for ( int i = 0; i < aniCnt; i++ )
            {
                var coinWidget = Widget.Create<CoinHandler>();
                coinWidget.transform.parent = transform.parent;
                coinWidget.transform.position = new Vector3(position.x, position.y, -20);
                coinWidget.name = "clearCoin";

                coinWidget.SetData( coinIcon.transform.position, 1.0f, 0.3f, 0, (count) => 
                {
                    ++completeCount;
                });

                yield return new WaitForSeconds( 0.15f );
            }

            // 첫 코인이 도착할 때까지 기다린다            
            while ( completeCount < Mathf.Min( 1, aniCnt ) )
                yield return new WaitForEndOfFrame();            
        }

        // Resets num to the start value so the tween counts from prevCoinCount rather than a stale
        // value.
        num = prevCoinCount;

        var seq = new Sequence( new SequenceParms().Id( this.gameObject.name + "_COUNT_ANIMATION" ) );
        // Tweens num to the final balance over 0.75 s with ease-out, redrawing the label each
        // update; OnComplete snaps num to the exact final integer.
        var countParms = new TweenParms().Prop( "num", prevCoinCount + coinCount ).Ease( EaseType.EaseOutSine ).OnUpdate( () =>
        {
            UpdateText();
        } ).OnComplete( () => { num = prevCoinCount + coinCount; } );

        seq.Insert( 0.0f, HOTween.To( this, 0.75f, countParms ));
        seq.Play();
        
        // Waits past the 0.75 s tween, then waits until completeCount equals aniCnt.
        yield return new WaitForSeconds( 1.0f );
        
        // 코인모두 멈출때까지 기다린다
        while ( completeCount != aniCnt )
            yield return new WaitForEndOfFrame();            

        if( callback != null )
            callback();
    }

    /// <summary>
    /// num is a float, so the format rounds it: 1234.6 shows "1,235".
    /// </summary>
    void UpdateText()
    {
        // TextMeshPro에서 getText를 사용하는 순간 Caching되기 때문에 text를 직접 대입
        coincount.text = (num == 0) ? "0" : string.Format( "{0:#,###}", num );
    }
    #endregion
}
