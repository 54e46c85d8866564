/*
 * Relays App42 score-submission results through the static OnSubmitResponse event: a Game result
 * gives SUCCESS with the first score's id, or null when there are no scores, and -1; an exception
 * gives FAILURE, no id and App42's error code. Any other success result raises nothing.
 */
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

namespace AssemblyCSharp 
{
	public class App42ScoreSubmitResponse: App42CallBack
	{
		public static event Action<App42ScoreSubmitResponse.RESPONSE,string,int> OnSubmitResponse;

		public enum RESPONSE
		{
			SUCCESS,
			FAILURE
		}

		public void OnSuccess(object obj)
		{
			if(obj is Game)
			{
				Game game = (Game)obj;
				IList<Game.Score> scores = game.GetScoreList();
				if(OnSubmitResponse != null )
				{
					OnSubmitResponse(RESPONSE.SUCCESS,scores != null && scores.Count > 0 ? scores[0].GetScoreId() : null,-1);
				}
			}
		}

		public void OnException(Exception e)
		{
			App42Exception ex =(App42Exception)e;
			UnityEngine.Debug.Log("exception code : " + ex.GetAppErrorCode());

			if(OnSubmitResponse != null )
			{
				OnSubmitResponse(RESPONSE.FAILURE,null,ex.GetAppErrorCode());
			}
		}
	}
}
