/*
 * Sends JSON POST requests to a game server for highscores, saved progress and usernames, and
 * decodes the JSON replies. Each public method builds a request model and joins a processor path
 * with an action path to form a route. It then starts RunRequest as a coroutine on the shared
 * CoroutinesHolder. RunRequest serializes the model, posts it to the server address plus that
 * route, and passes the reply text, or null after an error, to a handler. Highscore results are
 * raised as events, progress results go to callbacks supplied by the caller, and the username call
 * ignores the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Services.ProgressSavingSystem;
using LitJson;
using ServerSharedCode.Highscores;
using ServerSharedCode.ProgressSaving;
using UnityEngine;

namespace Assets.Scripts.Services.ServerAPI
{
    public class Client : SingletonResourcesAsset<Client>
    {
        /// <summary>
        /// Base of every request URL. RunRequest joins it to the route by plain concatenation with
        /// no separator, so any '/' must already be in the configured strings.
        /// </summary>
        [SerializeField] private string _serverAdress;

        /// <summary>
        /// The route for a call is the processor path followed directly by one of the action paths
        /// below.
        /// </summary>
        [Header("Highscores")] 
        [SerializeField] private string _highscoresRequestProcessor;
        [SerializeField] private string _getHighscores;
        [SerializeField] private string _setHighscore;

        [Header("Progress saving")] 
        [SerializeField] private string _progressSavingRequestProcessor;
        [SerializeField] private string _getGameProgress;
        [SerializeField] private string _setGameProgress;
        [SerializeField] private string _setUsername;

        /// <summary>
        /// Raised once per RequestHighscores call, with null when the request failed, so
        /// subscribers must check for null.
        /// </summary>
        public event Action<GetFacebookFriendsHighscoresResponseModel> ReceivedHighscores;
        public event Action<SetHighscoreResponseModel> ReceivedSetHighscoreResponse;

        /// <summary>
        /// The friends list is sent as given. The world is sent as the enum member's name, not its
        /// number.
        /// </summary>
        public void RequestHighscores(string facebookId, int highscore, List<string> friendsIds, WorldName worldName)
        {
            var request = new GetFacebookFriendsHighscoresRequestModel
            {
                Id = facebookId,
                Highscore = highscore,
                FriendsIds = friendsIds,
                WorldName = worldName.ToString()
            };

            // Returns at once. The reply arrives later through ReceivedHighscores, and overlapping
            // calls are not matched to their replies.
            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(
                RunRequest(_highscoresRequestProcessor + _getHighscores, request, serverResponse =>
                {
                    // Stays null when RunRequest reports a failure, so the event still fires and
                    // carries null.
                    GetFacebookFriendsHighscoresResponseModel response = null;
                    if (serverResponse != null)
                    {
                        response = JsonMapper.ToObject<GetFacebookFriendsHighscoresResponseModel>(serverResponse);
                    }

                    ReceivedHighscores.SafeInvoke(response);
                }));
        }

        public void SetHighscore(string facebookId, int highscore, WorldName worldName)
        {
            var request = new SetHighscoreRequestModel()
            {
                Id = facebookId,
                Highscore = highscore,
                WorldName = worldName.ToString()
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(
                RunRequest(_highscoresRequestProcessor + _setHighscore, request, serverResponse =>
                {
                    SetHighscoreResponseModel response = null;
                    if (serverResponse != null)
                    {
                        response = JsonMapper.ToObject<SetHighscoreResponseModel>(serverResponse);
                    }

                    ReceivedSetHighscoreResponse.SafeInvoke(response);
                }));
        }

        /// <summary>
        /// The callback receives the decoded progress, or null if the request failed.
        /// </summary>
        public void LoadGameProgress(string id, Action<GetGameProgressResponseModel> callback)
        {
            var request = new GetGameProgressRequestModel
            {
                Id = id
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(
                RunRequest(_progressSavingRequestProcessor + _getGameProgress, request, serverResponse =>
                {
                    GetGameProgressResponseModel response = null;
                    if (serverResponse != null)
                    {
                        response = JsonMapper.ToObject<GetGameProgressResponseModel>(serverResponse);
                    }

                    callback.SafeInvoke(response);
                }));
        }
        
        /// <summary>
        /// The progress is turned into a byte array before serialization, so the server receives it
        /// in that form inside the JSON.
        /// </summary>
        public void SaveGameProgress(string id, GameProgress gameProgress, Action<SetGameProgressResponseModel> callback)
        {
            var request = new SetGameProgressRequestModel
            {
                Id = id,
                GameProgress = gameProgress.ToByteArray()
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(
                RunRequest(_progressSavingRequestProcessor + _setGameProgress, request, serverResponse =>
                {
                    SetGameProgressResponseModel response = null;
                    if (serverResponse != null)
                    {
                        response = JsonMapper.ToObject<SetGameProgressResponseModel>(serverResponse);
                    }

                    callback.SafeInvoke(response);
                }));
        }

        /// <summary>
        /// No reply handler is passed, so the caller cannot observe the outcome; failures only
        /// appear in the debug log.
        /// </summary>
        public void SetUsername(string id, string username)
        {
            var request = new SetUsernameRequestModel
            {
                Id = id,
                Username = username
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(
                RunRequest(_progressSavingRequestProcessor + _setUsername, request, null));
        }

        /// <summary>
        /// The handler is called with the reply body on success and with null on error, so every
        /// caller treats null as failure.
        /// </summary>
        private IEnumerator RunRequest(string route, object requestModel, Action<string> onSuccessfullResponce)
        {
            var encoding = new UTF8Encoding();
            var url = _serverAdress + route;
            // LitJson serializes the model, and the resulting JSON string is encoded as UTF-8
            // bytes for the request body.
            var postData = encoding.GetBytes(JsonMapper.ToJson(requestModel));

            var headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            // Passing post data makes WWW send a POST, with the JSON content type set in the
            // header above.
            var www = new WWW(url, postData, headers);
            // Suspends the coroutine until the request completes.
            yield return www;

            // A null error is taken as success, and the raw reply text is handed on without any
            // further checks.
            if (www.error == null)
            {
                onSuccessfullResponce.SafeInvoke(www.text);
            }
            else
            {
                Debug.Log("WWW Error: " + www.error);
                onSuccessfullResponce.SafeInvoke(null);
            }
        }
    }
}
