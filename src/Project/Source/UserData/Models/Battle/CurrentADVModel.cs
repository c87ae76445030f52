/*
 * Holds the state of the current ADV scene: its quest stage model, command and text contents, and
 * a request id. The two getters load each content from a file on first read. They do this only
 * when the content is still empty and a stage model is set. The setters can inject content
 * directly, which skips the file load. Clear returns everything to the starting values so the next
 * read loads again.
 */
using UnityEngine;
using Models;
using System;

namespace Models
{
    public class CurrentADVModel
    {
        public QuestStageADVModel CurrentQuestADVModel;
        public string CurrentCMDContent = string.Empty;
        public string CurrentTextContent = string.Empty;

        /// <summary>
        /// Starts at -1 and Clear puts it back to -1.
        /// </summary>
        public int ADVRequestID = -1;

        public CurrentADVModel()
        {

        }

        public string GetCMDContent
        {
            get
            {
                // If the file name is empty or the load yields an empty string, the content stays
                // empty, so every later read repeats the lookup.
                if (  string.IsNullOrEmpty(CurrentCMDContent) &&
                      CurrentQuestADVModel != null )
                {
                    var fileName = QuestADVStartProcess.getADVCMDFileName(CurrentQuestADVModel);
                    if( !string.IsNullOrEmpty(fileName) )
                    {
                        CurrentCMDContent = FileTools.LoadFileIntoString(fileName);
                    }

                }

                return CurrentCMDContent;
            }
        }

        public string GetTEXTContent
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentTextContent) &&
                      CurrentQuestADVModel != null)
                {
                    var fileName = QuestADVStartProcess.getADVTextFileName(CurrentQuestADVModel);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        CurrentTextContent = FileTools.LoadFileIntoString(fileName);
                    }

                }

                return CurrentTextContent;
            }
        }

        /// <summary>
        /// Setting a non-empty string here stops GetCMDContent from loading from file.
        /// </summary>
        public void SetCMDContent(string cmdContent)
        {
            CurrentCMDContent = cmdContent;
        }

        public void SetTextContent(string textContent)
        {
            CurrentTextContent = textContent;
        }

        /// <summary>
        /// After this call both getters return empty until a new stage model is set or content is
        /// assigned.
        /// </summary>
        public void Clear()
        {
            ADVRequestID = -1;
            CurrentQuestADVModel = null;
            CurrentCMDContent = String.Empty;
            CurrentTextContent = String.Empty;
        }
    }
}
