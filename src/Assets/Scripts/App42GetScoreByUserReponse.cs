/*
 * Receives the App42 reply to a scores-by-user request and reports it through the static
 * OnScoreResponse event. Only a Game result raises SUCCESS, with its score list and -1 as error
 * code. A failure raises FAILURE with a null list and the error code of the exception, cast to
 * App42Exception.
 */
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using AssemblyCSharp;

namespace AssemblyCSharp 
{

	public class App42GetScoreByUserReponse: App42CallBack
	{

		
		private String result=string.Empty;
		
		public static event Action<App42GetScoreByUserReponse.RESPONSE,IList<Game.Score >,int> OnScoreResponse;
		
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
				if(OnScoreResponse != null )
				{
					OnScoreResponse(RESPONSE.SUCCESS,game.GetScoreList(),-1);
				}
			}
		}
		
		public void OnException(Exception e)
		{
			
			result = e.ToString();
			App42Exception ex =(App42Exception)e;
			UnityEngine.Debug.Log("exception code : " + ex.GetAppErrorCode());
			
			if(OnScoreResponse != null )
			{
				OnScoreResponse(RESPONSE.FAILURE,null,ex.GetAppErrorCode());
			}
		}
		
		public String getResult()
		{
			return result;	
		}
	}

}
