/*
 * Default stream compiler, which the factory returns when no export type name matches. It writes
 * each non-empty stat object through the compiler from StatObjectCompilerFactory, followed by a
 * blank line. When the definition can have sub-stats, objects are simply written in index order.
 * Otherwise a stack walk writes each object's base class chain before the object itself, and
 * writes each object at most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.StatObject;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler
{
	public sealed class StatsCompiler : StatsCompilerBase
	{
		public StatsCompiler(StatsDataModel.Stats.Stats stats) : base(stats)
		{
		}

		public override void Compile(Stream stream)
		{
			using(var streamWriter = new StreamWriter(stream))
			{
				if(stats.StatObjectDefinition.CanHaveSubStats)
				{
					stats.Container.NonEmptyStatObjects.OrderBy(x => x.Index).ToList().ForEach(e =>
					{
						CompileStatObject(streamWriter, e);
					});
				}
				else
				{
					var baseStatObjectsCompiled = new HashSet<StatsDataModel.Stats.Object.StatObject>();
					var statStack               = new Stack<StatsDataModel.Stats.Object.StatObject>();
					var statObjects             = stats.Container.NonEmptyStatObjects.OrderBy(x => x.Index).ToList();
					var index                   = 0;

					if(statObjects.Count > 0)
					{
						statStack.Push(statObjects[index++]);

						// Trace: given A with base C, then B, then C, the walk pushes A, then
						// pushes A back with C on top. C has no base, so it is written. A is then
						// written, B is pushed and written, and C is skipped because it is already
						// written. A base is written even if it is not in the non-empty list.
						while(statStack.Count > 0)
						{
							var current = statStack.Pop();
							if(current.BaseClass != null && !baseStatObjectsCompiled.Contains(current.BaseClass))
							{
								statStack.Push(current);
								statStack.Push(current.BaseClass);
							}
							else
							{
								if(!baseStatObjectsCompiled.Contains(current))
								{
									CompileStatObject(streamWriter, current);
									baseStatObjectsCompiled.Add(current);
								}

								// The next listed object is pushed only once the stack is empty,
								// so each base chain finishes before the next object starts.
								if(statStack.Count == 0 && index < statObjects.Count)
								{
									statStack.Push(statObjects[index++]);
								}
							}
						}
					}
				}
			}
		}

		private void CompileStatObject(StreamWriter streamWriter, StatsDataModel.Stats.Object.StatObject stat)
		{
			var statObjectCompiler = StatObjectCompilerFactory.Create(stat);
			if(statObjectCompiler.CanCompile)
			{
				statObjectCompiler.Compile(streamWriter);
				streamWriter.WriteLine();
			}
		}
	}
}
