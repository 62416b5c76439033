using System;
using System.Collections.Generic;
using EoCPlugin.WwiseGeneration;
using wxml;

namespace EoCPlugin
{
	/// <summary>
	/// What the dialog audio export writes: the Wwise project folder, progress and log, and the
	/// voiced lines gathered from the dialogs.
	/// </summary>
	public class DialogWwiseFileGeneratorDesc : WwiseFileGeneratorDesc
	{
		public List<DialogWwiseLine> m_VoicedLines = new List<DialogWwiseLine>();
	}

	/// <summary>
	/// Writes the dialogue work units (audio, switches, events, sound banks) of a Wwise project
	/// from the voiced dialog lines.
	/// </summary>
	public static class DialogWwiseFileGenerator
	{
		private static readonly Random s_Random = new Random();

		public static string GenerateID()
		{
			return Guid.NewGuid().ToString("B").ToUpperInvariant();
		}

		public static string GenerateShortID()
		{
			lock (s_Random)
			{
				return ((uint)s_Random.Next(1, int.MaxValue)).ToString();
			}
		}

		/// <summary>
		/// Runs a job's items through one worker and hands its result back to the shared data.
		/// </summary>
		public static void Run(WwiseThreadSharedInputData data)
		{
			WwiseThreadLocalInputData threadData = data.CreateThreadLocalData();
			for (int i = 0; i < data.Count; i++)
			{
				threadData.Execute(0, i);
			}
			data.OnThreadFinished(threadData);
			data.OnComplete();
		}

		public static void GenerateWwiseFiles(DialogWwiseFileGeneratorDesc desc)
		{
			WwiseProjectStateConstants constants = new WwiseProjectStateConstants();
			WwiseParseInputThreadSharedData parse = new WwiseParseInputThreadSharedData();
			parse.m_Desc = desc;
			Run(parse);

			WwiseThreadSharedGenerateWwiseData generate = new WwiseThreadSharedGenerateWwiseData();
			generate.m_Constants = constants;
			generate.m_Desc = desc;
			generate.m_Input = parse.m_Output;
			generate.m_SpeakerList = new List<string>(parse.m_Output.Keys);
			generate.m_SpeakerList.Sort(StringComparer.Ordinal);
			Run(generate);

			int total = generate.m_AudioOutput.Count + generate.m_SyncOutput.Count + generate.m_EventOutput.Count + generate.m_BankOutput.Count;
			desc.m_Progress?.Reset(total);
			WwiseAudioMixerFileGenerator.GeneratorWwiseFiles(Shared(desc, constants.m_SubFolder, constants.m_AudioDoNotRemoveWU, generate.m_AudioOutput));
			WwiseGameSyncFileGenerator.GeneratorWwiseFiles(Shared(desc, constants.m_SubFolder, constants.m_SwitchDoNotRemoveWU, generate.m_SyncOutput));
			WwiseEventFileGenerator.GeneratorWwiseFiles(Shared(desc, constants.m_SubFolder, constants.m_EventDoNotRemoveWU, generate.m_EventOutput));
			WwiseSoundBankFileGenerator.GeneratorWwiseFiles(Shared(desc, constants.m_SubFolder, constants.m_BankDoNotRemoveWU, generate.m_BankOutput));
			desc.m_Logger?.Log(EWwiseGeneratorLogSeverity.Info, string.Format("{0} voiced lines of {1} speakers written.", desc.m_VoicedLines.Count, generate.m_SpeakerList.Count));
		}

		private static WwiseSharedFileGeneratorDesc Shared(DialogWwiseFileGeneratorDesc desc, string folder, string[] keep, List<WwiseDocument> documents)
		{
			WwiseSharedFileGeneratorDesc shared = new WwiseSharedFileGeneratorDesc();
			shared.m_GenDesc = desc;
			shared.m_Folder = folder;
			shared.m_DontRemoveWU = new List<string>(keep);
			shared.m_Documents = documents;
			return shared;
		}
	}
}
