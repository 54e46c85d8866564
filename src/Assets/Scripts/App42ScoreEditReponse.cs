/*
 * Receives the App42 reply to a score edit and reports it through the static OnScoreEditResponse
 * event, which every instance shares. A Game result raises SUCCESS with its score list and -1, and
 * other objects raise nothing.
 */
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using AssemblyCSharp;

namespace AssemblyCSharp 
{
	public class App42ScoreEditReponse: App42CallBack
	{
		
		private String result=string.Empty;
		
		public static event Action<App42ScoreEditReponse.RESPONSE,IList<Game.Score >,int> OnScoreEditResponse;
		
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
				result=game.ToString();
				if(OnScoreEditResponse != null )
				{
					OnScoreEditResponse(RESPONSE.SUCCESS,game.GetScoreList(),-1);
				}
			}
		}
		
		/// <summary>
		/// Expects an App42Exception, whose error code is logged and sent with FAILURE and a null
		/// list.
		/// </summary>
		public void OnException(Exception e)
		{
			
			result = e.ToString();
			App42Exception ex =(App42Exception)e;
			UnityEngine.Debug.Log("exception code : " + ex.GetAppErrorCode());
			
			if(OnScoreEditResponse != null )
			{
				OnScoreEditResponse(RESPONSE.FAILURE,null,ex.GetAppErrorCode());
			}
		}
		
		public String getResult()
		{
			return result;	
		}
	}
}
