/*
 * Uploads pages to one fixed Google Sites site in the background and reports progress through the
 * tool's message service. UpdatePagesAsync builds each page document on the calling thread and
 * registers a task with one subtask per page. It then starts a thread that obtains an access token
 * through the browser sign-in and, on success, starts one more thread per page to create or
 * replace that page through ContentManager. Failures are posted as error messages and mark the
 * matching subtask or the whole task as errored; nothing is returned to the caller.
 */
using System.Collections.Generic;
using GoogleSitesPlugin.GSites;
using System.Threading;
using System;
using AlnoTix;

namespace GoogleSitesPlugin
{
    public class GoogleSitesManager
    {
        private GoogleSitesManager() { }
        /// <summary>
        /// Single shared instance; the private constructor keeps other code from creating more.
        /// </summary>
        public static readonly GoogleSitesManager Instance = new GoogleSitesManager();

        public const string s_DomainName = "selnotra.com";
        public const string s_SiteName = "selnotra-wikisite";

        /// <summary>
        /// Wraps one object in a list so single and batch uploads share one path.
        /// </summary>
        public void UpdatePageAsync(IHtmlObject htmlObject, bool openPageOnSuccess)
        {
            var htmlObjects = new List<IHtmlObject>();
            htmlObjects.Add(htmlObject);
            UpdatePagesAsync(htmlObjects, openPageOnSuccess);
        }
        public void UpdatePagesAsync(List<IHtmlObject> htmlObjects, bool openPageOnSuccess)
        {
            // An empty list returns before any task is added or any sign-in starts.
            if (htmlObjects.Count <= 0) return;
            var messageService = ToolFramework.Instance.MessageService;
            string taskID = Guid.NewGuid().ToString();
            // AddTask may return null, so every use of the task and its subtasks below is guarded.
            IBackgroundTaskItem taskOuter = messageService.AddTask(taskID);
            if (taskOuter != null)
            {
                taskOuter.DisplayName = "GoogleSites";
                taskOuter.TaskColor = DefaultTaskColors.WebTaskColor;
                taskOuter.SubtaskRemainTime = 3;
            }
            // Documents and name copies are made here, before any thread starts, so the workers
            // never touch the IHtmlObject instances; an exception from GeneratePage reaches the
            // caller directly.
            var preparedData = new List<HtmlObjectData>();
            foreach(var htmlObject in htmlObjects)
            {
                IBackgroundSubtaskItem taskItem = null;
                if (taskOuter != null)
                {
                    taskItem = taskOuter.AddSubtask(htmlObject.PageName);
                    if (taskItem != null) taskItem.Stage = EProgressStage.Queued;
                }
                preparedData.Add
                (
                    new HtmlObjectData
                    {
                        Document = HtmlConstruction.GeneratePage(htmlObject),
                        ParentPageName = htmlObject.ParentPageName == null ? null : string.Copy(htmlObject.ParentPageName),
                        PageName = htmlObject.PageName == null ? null : string.Copy(htmlObject.PageName),
                        TaskItem = taskItem
                    }
                );
            }
            new Thread(
                () =>
                {
                    AccessToken accessToken = null;
                    IBackgroundSubtaskItem taskItem = null;
                    try
                    {
                        if (taskOuter != null)
                        {
                            taskItem = taskOuter.AddSubtask("AccessToken");
                            if (taskItem != null)
                            {
                                taskItem.DisplayName = "Getting access token...";
                                taskItem.Stage = EProgressStage.InProgress;
                                taskItem.IsIndeterminate = true;
                            }
                        }
                        // Each call runs the full browser sign-in, because no token is kept
                        // between calls, so every batch opens the browser.
                        accessToken = Authentication.GetAccessTokenSimple();
                    }
                    catch(Exception e)
                    {
                        messageService.PostErrorMessage(e.Message);
                    }
                    finally
                    {
                        // The token subtask is marked finished in both outcomes; success or
                        // failure shows in the pages' stages or in the task's stage.
                        if (taskItem != null)
                            taskItem.Stage = EProgressStage.Finished;

                        if(accessToken != null)
                        {
                            foreach (HtmlObjectData objectData in preparedData)
                            {
                                // One thread per page, so uploads run in parallel and finish in
                                // any order; each thread shares the token and reads its own
                                // objectData, since the foreach variable is fresh per iteration.
                                new Thread(
                                () =>
                                {
                                    if (objectData.TaskItem != null)
                                    {
                                        objectData.TaskItem.Stage = EProgressStage.InProgress;
                                        objectData.TaskItem.IsIndeterminate = true;
                                    }
                                    HtmlAgilityPack.HtmlNode newPage = null;
                                    try
                                    {
                                        newPage = ContentManager.TryEditPage(accessToken, s_DomainName, s_SiteName, objectData.ParentPageName, objectData.PageName, objectData.Document);
                                    }
                                    catch (Exception e)
                                    {
                                        messageService.PostErrorMessage(e.Message);
                                        if (objectData.TaskItem != null)
                                            objectData.TaskItem.Stage = EProgressStage.Error;
                                    }
                                    // newPage stays null after an exception, so the Error stage
                                    // set above is not overwritten with Finished.
                                    if (newPage != null)
                                    {
                                        if (openPageOnSuccess)
                                        {
                                            // The opened address joins the parent name in URL form
                                            // with the page name the server returned, e.g. parent
                                            // "Design Notes" and page "intro" open
                                            // .../home/design-notes/intro.
                                            string newName = HTMLUtility.GetPropertyValueFromNode(newPage, "sites:pageName");
                                            GSitesUtility.OpenPage(
                                                s_DomainName,
                                                s_SiteName,
                                                GSitesUtility.PageNameToURLFormat(objectData.ParentPageName),
                                                newName);
                                        }
                                        if (objectData.TaskItem != null)
                                            objectData.TaskItem.Stage = EProgressStage.Finished;
                                    }
                                }
                                ).Start();
                            }
                        }
                        else
                        {
                            // Without a token, no page thread starts; the error itself was already
                            // posted in the catch.
                            if (taskOuter != null) taskOuter.Stage = EProgressStage.Error;
                        }
                    }
                }
                ).Start();
        }
        /// <summary>
        /// Per-page snapshot handed from the calling thread to the upload threads.
        /// </summary>
        private class HtmlObjectData
        {
            public HtmlAgilityPack.HtmlDocument Document
            {
                get;set;
            }
            public string ParentPageName
            {
                get;set;
            }
            public string PageName
            {
                get;set;
            }
            public IBackgroundSubtaskItem TaskItem
            {
                get;set;
            }
        }
    }
}
