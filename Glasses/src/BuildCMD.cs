/*
 * Runs a queue of editor build jobs, then optionally submits the results to version control and
 * ends the process. Callers set the work through SetLevels, SetCommitMessage and the Build
 * methods, then call Execute. Execute handles queued levels first, then the story step, then
 * portraits, then effects data, and last the submission step and termination. A level is loaded,
 * ticked once AiGridActivated sees it is current, saved in Update and removed in
 * StopBuildingLevel, which calls Execute again. The story and portrait steps likewise re-enter
 * Execute when they end, so all progress lives in the singleton's fields and each call resumes
 * from whatever flags are still set.
 */
namespace Glasses
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	using WinFormS = System.Windows.Forms;

	using BelraLor;
	using BelraLor.VersionControl;

	using AlnoTix;

	using EoCPlugin;

	using FrameworkPlugin = DortaLor.FrameworkPlugin;
	using DortaLor;

	using VCPlugin;

	public class BuildCMD : IUpdateable
	{
		// Make this singleton available
		public static readonly BuildCMD Instance = new BuildCMD();

		/// <summary>
		/// Queue of level names still to build; entries containing "*" are regex patterns that
		/// Execute expands in place, and index 0 is the entry being handled.
		/// </summary>
		List<string> m_Levels;
		string m_CommitMessage;
		/// <summary>
		/// Collects messages over the whole run; they are printed once, just before Execute asks
		/// the framework to terminate.
		/// </summary>
		string m_ErrorMessage;

		bool m_BuildStory;
		bool m_BuildProbes;
		bool m_BuildPortraits;

		/// <summary>
		/// Set by SetLevels, BuildStory, BuildPortraits and BuildEffectsData but not by
		/// BuildProbes; Execute ends with the submission step and termination only when it is set.
		/// </summary>
		bool m_HadAssignments;
		bool m_BuildEffectsData;

		/// <summary>
		/// True while a portrait render is in flight, so repeated Execute calls neither start a
		/// second render nor generate effects data meanwhile.
		/// </summary>
		bool m_Building;
		/// <summary>
		/// Tells Update whether it already started rendering light probes for the current level, so
		/// later ticks only poll for completion.
		/// </summary>
		bool m_LightProbesRendering;

		/// <summary>
		/// Chooses the exit code passed to Terminate: 1 when set, otherwise 0.
		/// </summary>
		bool m_HadErrors;

		public void SetLevels(string levelArgs)
		{
			// Empty entries are kept, so "A;;B" yields three entries, the middle one an empty
			// string.
			List<string> levels = new List<string>(levelArgs.Split(';'));
			m_Levels = levels;

			for (int i = 0; i < levels.Count; i++)
			{
				// Trimming changes the same list already stored in m_Levels, so "A ; B" becomes
				// "A" and "B".
				levels[i] = levels[i].Trim();
			}

			m_HadAssignments = true;
		}

		public void SetCommitMessage(string commitMessage)
		{
			// A null message stays null, and a null or blank message makes Execute skip
			// submission.
			m_CommitMessage = commitMessage;
			if (commitMessage != null)
			{
				m_CommitMessage = commitMessage.Trim();
				// Quotes are stripped after trimming, so surrounding spaces and every double quote
				// are gone.
				m_CommitMessage = m_CommitMessage.Replace("\"", "");
			}
		}

		/// <summary>
		/// Starts ticking only when the level that just became current equals an entry of m_Levels
		/// exactly; any other level, or no level plugin, leaves the build idle.
		/// </summary>
		public void AiGridActivated(Object sender, EventArgs e)
		{
			ToolFramework instance = ToolFramework.Instance;
			ServiceManager servMan = instance.ServiceManagerInstance;

			PluginService pluginServ = servMan.GetService<PluginService>();
			LevelPlugin levelPlugin = pluginServ.GetPlugin<LevelPlugin>();
			if (levelPlugin != null)
			{
				if (m_Levels != null && m_Levels.Count > 0)
				{
					string currLevel = levelPlugin.GetCurrentLevelName();
					if (currLevel != null)
					{
						if (m_Levels.IndexOf(currLevel) != -1) // if current level was submitted for building
						{
							RegisterToTick();
						}
					}
				}
			}
		}

		public void BuildStory()
		{
			m_BuildStory = true;
			m_HadAssignments = true;
		}

		/// <summary>
		/// Probe rendering then happens for every queued level in Update; the flag is never cleared
		/// and does not count as an assignment.
		/// </summary>
		public void BuildProbes()
		{
			m_BuildProbes = true;
		}

		public void BuildPortraits()
		{
			m_BuildPortraits = true;
			m_HadAssignments = true;
		}

		public void BuildEffectsData()
		{
			m_BuildEffectsData = true;
			m_HadAssignments = true;
		}

		public void Execute(Object sender, EventArgs e)
		{
			Execute();
		}

		/// <summary>
		/// Returns true when a step has started and will call back into Execute later, and false
		/// once nothing is pending; with assignments, reaching the end also terminates the process.
		/// </summary>
		public bool Execute()
		{
			if (m_Levels != null && m_Levels.Count > 0)
			{
				ToolFramework instance = ToolFramework.Instance;
				ServiceManager servMan = instance.ServiceManagerInstance;
				PluginService pluginServ = servMan.GetService<PluginService>();

				LevelPlugin levelPlugin = pluginServ.GetPlugin<LevelPlugin>();

				// The entry at index 0 is resolved, the result appended and index 0 dropped. For
				// [A, B], A is appended and removed, leaving [B, A], so B loads first and A comes
				// round on a later call.
				string levelName = m_Levels[0];

				try
				{
					// The name is used as a regular expression against every available level, and
					// a level is queued when it matches anywhere in its name; a pattern that fails
					// to parse is recorded in m_ErrorMessage and dropped.
					if (levelName.IndexOf("*") != -1) // Level name contains regex
					{
						List<string> allLevels = levelPlugin.GetAvailableLevels(true);
						foreach (string level in allLevels)
						{
							Match regexMatch = Regex.Match(level, levelName);
							if (regexMatch != null && regexMatch.Success)
							{
								m_Levels.Add(level);
							}
						}
					}
					else // Literal level name
					{
						m_Levels.Add(levelName);
					}
				}
				catch (Exception exc)
				{
					m_ErrorMessage += "Failed to parse regex \"" + levelName + "\"!\n Details: " + exc.ToString();
				}

				m_Levels.RemoveAt(0);

				if (m_Levels.Count > 0)
				{
					// A successful load returns at once; the level then continues through
					// AiGridActivated and Update.
					if (levelPlugin.LoadLevel(m_Levels[0]))
					{
						return true;
					}
					else
					{
						// A level that fails to load is dropped and the next one tried; the
						// recursive call's result is returned so the story, portrait and submit
						// steps run only once.
						m_Levels.RemoveAt(0);
						return Execute();
					}
				}
			}

			// Either a level is currently being built, or it's out #1
			if (m_BuildStory)
			{
				// The story step only registers for one tick; Update clears m_BuildStory on that
				// tick and re-enters Execute.
				if (!m_Building)
				{
					RegisterToTick();
				}

				return true;
			}
			// Render portraits
			else if (m_BuildPortraits)
			{
				if (!m_Building)
				{
					MPortraitManager portraitManager = MPortraitManager.Instance;

					// Subscribing before RenderPortraits lets PortraitFinished re-enter Execute
					// when rendering completes.
					portraitManager.OnFinished += PortraitFinished;
					portraitManager.SetSilent(true);

					if (portraitManager.RenderPortraits())
					{
						m_Building = true;
					}
					else
					{
						// The step is marked done and Execute re-entered at once, so effects data,
						// submission and termination still run before this call returns false.
						m_ErrorMessage += "[BuildCMD] Failed to render portraits";
						m_HadErrors = true;
						m_BuildPortraits = false;
						Execute();
						return false;
					}
				}

				return true;
			}
			// Generate effects data file (EffectsData.lsx).
			else if (m_BuildEffectsData && !m_Building)
			{
				// Runs synchronously, so control falls straight through to the submission step.
				ResourceManager.Instance.GenerateEffectsData();
				m_BuildEffectsData = false;
			}

			// Check if changelist creation and submission is required
			if (m_HadAssignments)
			{
				// Changelist creation and submission
				if (!String.IsNullOrWhiteSpace(m_CommitMessage))
				{
					VersionControlPlugin vcPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()
						.GetPlugin<VersionControlPlugin>();

					int defaultEditorChangelistId;
					// Files opened in the active changelist are moved into a new changelist
					// described by the commit message.
					if (vcPlugin.CLManager.GetActiveChangelistId(out defaultEditorChangelistId))
					{
						// Grab all files in the default editor changelist
						List<Path> openedFiles = vcPlugin.GetOpenedFilesSync(defaultEditorChangelistId);
						// Make sure that there is at least one file to submit
						if (openedFiles != null && openedFiles.Count > 0)
						{
							// Get or create changelist
							Changelist changelist = vcPlugin.CreatePendingChangelistSync(m_CommitMessage);

							if (changelist != null && changelist.IsValid)
							{
								List<Path> movedFiles = vcPlugin.MoveFilesToChangelistSync(openedFiles, changelist.ChangelistId);
								if (movedFiles != null)
								{
									int movedFileCount = movedFiles.Count;
									// Goes on only when every opened file moved; a partial or
									// failed move falls through to the move-failure message.
									if (movedFileCount > 0 && movedFiles.Count == openedFiles.Count)
									{
										// Revert unchanged files
										int revertedCount = vcPlugin.RevertChangelist(changelist.ChangelistId, true);
										// With true, RevertChangelist reverts unchanged files and
										// returns how many; if that equals the moved count nothing
										// changed and the else branch deletes the changelist.
										if (revertedCount != movedFiles.Count)
										{
											if (revertedCount < 0)
											{
												Helpers.Error("[BuildCMD] An error occurred while reverting unchanged files in CL " + changelist.ChangelistId + "!");
												m_HadErrors = true;
											}

											// With 5 moved and 2 reverted as unchanged, 3 files
											// are expected to be submitted.
											int submitExceptedFileCount = movedFileCount - revertedCount;

											// Get file info of remaining files
											List<FileInfo> paths = vcPlugin.RetrieveFilesInfo(movedFiles);

											if (paths == null)
											{
												m_ErrorMessage += "\n[BuildCMD] An error occurred while fetching file(s) info in CL " + changelist.ChangelistId + "!";
												m_HadErrors = true;
											}
											else
											{
												// Get a list of out of sync files from file info
												List<Path> revertPaths = new List<Path>();
												// Only out-of-sync files that are edited, not added
												// or deleted, are passed on for revert.
												foreach (FileInfo fileInfo in paths)
												{
													// Out-of-sync files are passed to RevertFiles, and any
													// file it actually reverts is reported; files added or
													// deleted are left alone.
													if (fileInfo.Status == FileStatus.OutSync &&
														fileInfo.Action != FileAction.Delete &&
														fileInfo.Action != FileAction.Add) // Skip empty files and delete files
													{
														Path anonymousPath = fileInfo.ClientPath;

														revertPaths.Add(anonymousPath);
													}
												}

												// Revert out of sync files
												List<Path> revertedFiles = vcPlugin.RevertFiles(revertPaths);
												int revertedFilesCount = 0;
												if (revertedFiles != null)
												{
													revertedFilesCount = revertedFiles.Count;
													foreach (Path revertedFile in revertedFiles)
													{
														Helpers.Error("[BuildCMD] File out of sync! Reverting " + revertedFile + "\n");
														m_HadErrors = true;
													}
												}

												// Check if any files were not reverted
												if (revertedFilesCount != revertPaths.Count)
												{
													// The whole changelist is reverted and nothing is
													// submitted; a return of 0 from that revert is
													// reported as a possible leftover changelist.
													m_ErrorMessage += "[BuildCMD] Failed to revert one or more out of sync files";

													// If no files left for submission delete changelist before reverting
													if (vcPlugin.RevertChangelist(changelist.ChangelistId, false) == 0)
													{
														m_ErrorMessage += "\n[BuildCMD] Error reverting CL " + changelist.ChangelistId + "! Potential dangling changelist!";
													}

													m_HadErrors = true;

													goto Exit;
												}

												// Submit changelist
												List<Path> submittedPaths = vcPlugin.SubmitChangelist(changelist.ChangelistId);
												// A null result from SubmitChangelist counts as zero
												// submitted files.
												int submitCount = 0;
												if (submittedPaths != null)
												{
													submitCount = submittedPaths.Count;
												}

												// A shortfall is logged but does not set
												// m_HadErrors.
												if (submitCount < submitExceptedFileCount)
												{
													Helpers.Error("[BuildCMD] Failed to submit " + (submitExceptedFileCount - submitCount) + " files in CL "+ changelist.ChangelistId + "!");
												}

												if (submitCount > 0)
												{
													Helpers.Error("[BuildCMD] Submitted the following files: \n" + String.Join("\n", submittedPaths));
												}
											}

											goto Exit;
										}
										else
										{
											// Every moved file was unchanged, so the new
											// changelist is deleted empty.
											HashSet<int> dels = new HashSet<int>();
											dels.Add(changelist.ChangelistId);
											vcPlugin.DeleteChangelistsSync(dels);

											Helpers.Error("[BuildCMD] Nothing to submit!");

											goto Exit;
										}
									}
								}

								Helpers.Error("[BuildCMD] Failed to move one or more files to CL " + changelist.ChangelistId + "!");
							}
							else
							{
								Helpers.Error("[BuildCMD] Failed to get or create a pending changelist with description " + m_CommitMessage + "!");
							}
						}
					}
					else
					{
						Helpers.Error("[BuildCMD] Failed to get the default editor changelist!");
						goto Exit;
					}
				}
				// Every path through submission, including a skipped one, ends here.
				Exit:

				// Potentially print error messages before quitting
				if (!String.IsNullOrWhiteSpace(m_ErrorMessage))
				{
					Helpers.Error(m_ErrorMessage);
				}

				FrameworkPlugin frameworkPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()
					.GetPlugin<FrameworkPlugin>();

				if (m_HadErrors)
				{
					string errorMessage = "[BuildCMD] Step failed with errors";
					if (!String.IsNullOrWhiteSpace(m_CommitMessage))
					{
						errorMessage += "(" + m_CommitMessage + ")";
					}

					Helpers.Error(errorMessage);
				}

				// The exit code is 1 only when m_HadErrors was set; messages sent through
				// Helpers.Error alone do not change it.
				frameworkPlugin.Terminate(m_HadErrors ? 1 : 0);
			}

			return false;
		}

		/// <summary>
		/// Ticks while a job runs. The story job ends at its first tick and the next job starts. A
		/// level job renders the level's light probes when they were asked for and waits for them,
		/// then saves the level and goes on to the next level.
		/// </summary>
		public void Update(double currentTime, float deltaTime)
		{
			if (m_BuildStory)
			{
				UnRegisterToTick();
				m_BuildStory = false;
				Execute();
				return;
			}

			// Ticks with no queued level simply stop ticking.
			if (m_Levels == null || m_Levels.Count == 0)
			{
				UnRegisterToTick();
				return;
			}

			if (m_BuildProbes)
			{
				// The first tick starts rendering and returns; later ticks return while
				// IsRendering holds, then the flag is cleared so the next level starts a fresh
				// render.
				if (!m_LightProbesRendering)
				{
					m_LightProbesRendering = true;
					MLightProbeManager.Instance.RenderAllLightProbes(true);
					return;
				}

				if (MLightProbeManager.Instance.IsRendering())
				{
					return;
				}

				m_LightProbesRendering = false;
			}

			// Ticks stop before saving, so the Execute call in StopBuildingLevel can register
			// again for the next level or the story.
			UnRegisterToTick();

			string levelName = m_Levels[0];
			// A failed save is recorded, but the level is still removed and the queue moves on.
			if (!ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>().PerformSaveTasks())
			{
				m_ErrorMessage += "[BuildCMD] Failed to save level \"" + levelName + "\"!\n";
				m_HadErrors = true;
			}

			StopBuildingLevel(levelName);
		}

		/// <summary>
		/// Unsubscribes first, then marks portraits done and resumes Execute for effects data and
		/// submission.
		/// </summary>
		public void PortraitFinished(Object sender, EventArgs e)
		{
			MPortraitManager portraitManager = MPortraitManager.Instance;
			portraitManager.OnFinished -= PortraitFinished;

			m_Building = false;

			m_BuildPortraits = false;

			Execute();
		}

		public void RegisterToTick()
		{
			TickService tickServ = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
			tickServ.AddUpdateableObject(this);
		}

		public void UnRegisterToTick()
		{
			TickService tickServ = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
			tickServ.RemoveUpdateableObject(this);
		}

		/// <summary>
		/// False for a run that only renders probes, since BuildProbes does not set the flag.
		/// </summary>
		public bool HasAssignment()
		{
			return m_HadAssignments;
		}

		/// <summary>
		/// Logs the finish time, re-enables the UI, removes the first entry equal to levelName and
		/// resumes the queue through Execute.
		/// </summary>
		private void StopBuildingLevel(string levelName)
		{
			Helpers.Error("[BuildCMD] Stopped building level \"" + levelName
				+ "\" @ [" + DateTime.Now.ToString("HH:mm:ss") + "] !");

			ToolFramework instance = ToolFramework.Instance;
			ServiceManager servMan = instance.ServiceManagerInstance;

			MenuBarService menuBarServ = servMan.GetService<MenuBarService>();
			PluginService pluginServ = servMan.GetService<PluginService>();

			// UI
			pluginServ.EnableUI();
			menuBarServ.EnableUI();

			int levelIndex = m_Levels.IndexOf(levelName);
			if (levelIndex != -1)
			{
				m_Levels.RemoveAt(levelIndex);
			}

			// Proceed to next
			Execute();
		}

		/// <summary>
		/// Private, so Instance is the only object; m_ErrorMessage starts empty so nothing is
		/// printed before termination unless an error was appended.
		/// </summary>
		private BuildCMD()
		{
			m_Levels = null;

			m_CommitMessage = null;
			m_ErrorMessage = "";

			m_BuildStory = false;

			m_HadAssignments = false;
			m_BuildEffectsData = false;

			m_Building = false;
			m_LightProbesRendering = false;

			m_HadErrors = false;
		}
	}
}
