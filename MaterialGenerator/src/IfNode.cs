/*
 * Builds a shader if / else-if / else chain that compares inputs A and B; each branch generates
 * the subgraph linked to the A > B, A = B or A < B input and takes its value. Branch values are
 * written into a shared float4 temporary. After the chain, a variable of the branches' combined
 * type receives the matching leading components of that temporary, and this variable goes on the
 * output Tag. Branch subgraphs are generated inside their branch by
 * UpdateChildsMaterialFragmentNodes, which updates a node's upstream nodes depth-first before the
 * node itself. A ShaderGenerateException during generation becomes a node error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class IfNode : MaterialFragmentNode
	{
		[DataMember]
		private NodeConnector m_AConnector;
		
		[DataMember]
		private NodeConnector m_BConnector;
		
		[DataMember]
		private NodeConnector m_GreaterConnector;
		
		[DataMember]
		private NodeConnector m_EqualConnector;
		
		[DataMember]
		private NodeConnector m_LessConnector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		
		/// <summary>
		/// Exposes A and B so that, when an enclosing IfNode updates upstream nodes, it follows
		/// only these comparison inputs and not the branch inputs.
		/// </summary>
		public List<NodeConnector> GetConditionalConnectors()
		{
			return new List<NodeConnector>(){m_AConnector, m_BConnector};
		}
		
		public IfNode() : base("If")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		[OnDeserializing]
		void InitializeValueTypes(StreamingContext context)
		{
		}

		[OnDeserialized]
		void InitializeReferenceTypes(StreamingContext context)
		{
			if (m_AConnector == null)
			{
				m_AConnector = new NodeConnector("A", ConnectorType.Input);
				m_AConnector.Tag = null;
				AddConnector(m_AConnector);
			}
			
			if (m_BConnector == null)
			{
				m_BConnector = new NodeConnector("B", ConnectorType.Input);
				m_BConnector.Tag = null;
				AddConnector(m_BConnector);
			}
			
			if (m_GreaterConnector == null)
			{
				m_GreaterConnector = new NodeConnector("A > B", ConnectorType.Input);
				m_GreaterConnector.Tag = null;
				AddConnector(m_GreaterConnector);
			}
			
			if (m_EqualConnector == null)
			{
				m_EqualConnector = new NodeConnector("A = B", ConnectorType.Input);
				m_EqualConnector.Tag = null;
				AddConnector(m_EqualConnector);
			}
			
			if (m_LessConnector == null)
			{
				m_LessConnector = new NodeConnector("A < B", ConnectorType.Input);
				m_LessConnector.Tag = null;
				AddConnector(m_LessConnector);
			}
			
			if (m_ResultConnector == null)
			{
				m_ResultConnector = new NodeConnector("", ConnectorType.Output);
				m_ResultConnector.Tag = null;
				AddConnector(m_ResultConnector);
			}
		}

		/// <summary>
		/// Requires A and B to carry ShaderVariables and at least one branch input to be linked;
		/// otherwise it records an error and returns false.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			
			ShaderVariable a = null;
			ShaderVariable b = null;
							
			m_ResultConnector.Tag = null;
			
			if (m_AConnector.Connected)
				a = m_AConnector.Connections.First().From.Tag as ShaderVariable;
			
			if (m_BConnector.Connected)
				b = m_BConnector.Connections.First().From.Tag as ShaderVariable;
			
			if (a == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "A-input not connected"));
				return false;
			}
			
			if (b == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "B-input not connected"));
				return false;
			}
			
			if (!m_GreaterConnector.Connected 
				&& !m_EqualConnector.Connected
				&& !m_LessConnector.Connected)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "At least 1 condition input must be connected"));
				return false;
			}
			
			try
			{
				// The float4 temporary is zeroed first, so components no branch writes, or all of
				// them when no condition holds, stay 0.
				ShaderVariable cp = func.DeclareVariable(Types.Float4);
				ShaderVariable cpVar = new ShaderVariable(cp.Type, cp.Code, cp.Code);
				
				ShaderVariable cpUse = func.CreateFloat4(0.0f, 0.0f, 0.0f, 0.0f);
				func.AddCodeLine(func.Equalize(cpVar, cpUse).Code);
				
				ShaderVariable resultGreater = null;
				ShaderVariable resultEqual = null;
				ShaderVariable resultLess = null;
				
				// Branch order is fixed as A > B, then A = B, then A < B, and a later branch
				// becomes an else-if or else only when an earlier branch was emitted.
				if (m_GreaterConnector.Connected)
				{
					ShaderVariable cpIf = func.GreaterThan(a, b);
					func.OpenIfStatement(cpIf);
					
					MaterialFragmentNode gp1 = m_GreaterConnector.Connections.ElementAt(0).From.Node as MaterialFragmentNode;

					if (gp1 != null)
					{
						HashSet<MaterialFragmentNode> cp1 = new HashSet<MaterialFragmentNode>();
						
						// Each branch uses a fresh set, so a node feeding two branches has its
						// code generated inside each branch rather than only the first.
						if (!UpdateChildsMaterialFragmentNodes(gp1, cp1, material, effect, shader, func))
							return false;
						
						resultGreater = m_GreaterConnector.Connections.ElementAt(0).From.Tag as ShaderVariable;
					}
					
					// The write target depends on the branch value's width: widths 2 and 3 write
					// the .xy or .xyz mask of the temporary, while widths 1 and 4 assign the whole
					// temporary.
					if (func.GetVectorDimension(resultGreater) == 1)
						cpVar = cp;
					else if (func.GetVectorDimension(resultGreater) == 2)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.None, Components.None);
					else if (func.GetVectorDimension(resultGreater) == 3)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.Z, Components.None);
					else if (func.GetVectorDimension(resultGreater) == 4)
						cpVar = cp;
					
					func.AddCodeLine(func.Equalize(cpVar, resultGreater).Code);
					
					func.CloseStatement();
				}
				
				if (m_EqualConnector.Connected)
				{
					if (m_GreaterConnector.Connected)
					{
						ShaderVariable cpIf = func.Equals(a, b);
						func.OpenElseIfStatement(cpIf);
					}
					else
					{
						ShaderVariable cpIf = func.Equals(a, b);
						func.OpenIfStatement(cpIf);
					}
					
					MaterialFragmentNode gpEq1 = m_EqualConnector.Connections.ElementAt(0).From.Node as MaterialFragmentNode;

					if (gpEq1 != null)
					{
						HashSet<MaterialFragmentNode> cpEq1 = new HashSet<MaterialFragmentNode>();
						
						if (!UpdateChildsMaterialFragmentNodes(gpEq1, cpEq1, material, effect, shader, func))
							return false;
						
						resultEqual = m_EqualConnector.Connections.ElementAt(0).From.Tag as ShaderVariable;
					}
					
					if (func.GetVectorDimension(resultEqual) == 1)
						cpVar = cp;
					else if (func.GetVectorDimension(resultEqual) == 2)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.None, Components.None);
					else if (func.GetVectorDimension(resultEqual) == 3)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.Z, Components.None);
					else if (func.GetVectorDimension(resultEqual) == 4)
						cpVar = cp;
					
					func.AddCodeLine(func.Equalize(cpVar, resultEqual).Code);

					func.CloseStatement();
				}

				if (m_LessConnector.Connected)
				{
					// When both earlier branches exist, A < B is the only case left, so a plain
					// else is emitted without a test; with only one earlier branch it needs an
					// else-if with its own test.
					if (m_GreaterConnector.Connected && m_EqualConnector.Connected)
					{
						func.OpenElseStatement();
					}
					else if (m_GreaterConnector.Connected || m_EqualConnector.Connected)
					{
						ShaderVariable cpIf = func.LessThan(a, b);
						func.OpenElseIfStatement(cpIf);
					}
					else
					{
						ShaderVariable cpIf = func.LessThan(a, b);
						func.OpenIfStatement(cpIf);
					}
					
					MaterialFragmentNode gpLess1 = m_LessConnector.Connections.ElementAt(0).From.Node as MaterialFragmentNode;

					if (gpLess1 != null)
					{
						HashSet<MaterialFragmentNode> cpLes1 = new HashSet<MaterialFragmentNode>();
						
						if (!UpdateChildsMaterialFragmentNodes(gpLess1, cpLes1, material, effect, shader, func))
							return false;
						
						resultLess = m_LessConnector.Connections.ElementAt(0).From.Tag as ShaderVariable;
					}
					
					if (func.GetVectorDimension(resultLess) == 1)
						cpVar = cp;
					else if (func.GetVectorDimension(resultLess) == 2)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.None, Components.None);
					else if (func.GetVectorDimension(resultLess) == 3)
						cpVar = func.Mask(cp, Components.X, Components.Y, Components.Z, Components.None);
					else if (func.GetVectorDimension(resultLess) == 4)
						cpVar = cp;
					
					func.AddCodeLine(func.Equalize(cpVar, resultLess).Code);
					
					func.CloseStatement();
				}

				// gp2 is a placeholder whose Type collects the combined result type: the first
				// branch result sets it, each later result is merged through GetResultType, and
				// None means the types are incompatible. For example, two Float3 results give
				// Float3, so the output receives the temporary's xyz.
				ShaderVariable gp2 = new ShaderVariable(Types.None, "typeDummy", "");
				
				if (resultGreater != null)
					gp2.Type = resultGreater.Type;
				
				if (resultEqual != null)
				{
					if (gp2.Type == Types.None)
					{
						gp2.Type = resultEqual.Type;
					}
					else
					{
						gp2.Type = func.GetResultType(gp2, resultEqual);
						
						if (gp2.Type == Types.None)
						{
							m_Errors.Add(new MaterialFragmentNodeError(this, "Result types " + gp2.Type + " and " + resultEqual + " are not compatible."));
							return false;
						}
					}
				}
				
				if (resultLess != null)
				{
					if (gp2.Type == Types.None)
					{
						gp2.Type = resultLess.Type;
					}
					else
					{
						gp2.Type = func.GetResultType(gp2, resultLess);
						
						if (gp2.Type == Types.None)
						{
							m_Errors.Add(new MaterialFragmentNodeError(this, "Result types " + gp2.Type + " and " + resultLess + " are not compatible."));
							return false;
						}
					}
				}
					
				// The output variable is declared after the chain, outside every branch, so it
				// exists whichever branch ran.
				ShaderVariable gpResult = func.DeclareVariable(gp2.Type);
				
				cpVar = new ShaderVariable(gpResult.Type, gpResult.Code, gpResult.Code);
				
				// Reads back as many leading components of the temporary as the combined type has.
				if (func.GetVectorDimension(gp2) == 1)
					cpUse = func.Mask(cp, Components.X, Components.None, Components.None, Components.None);
				else if (func.GetVectorDimension(gp2) == 2)
					cpUse = func.Mask(cp, Components.X, Components.Y, Components.None, Components.None);
				else if (func.GetVectorDimension(gp2) == 3)
					cpUse = func.Mask(cp, Components.X, Components.Y, Components.Z, Components.None);
				else if (func.GetVectorDimension(gp2) == 4)
					cpUse = cp;
				
				func.AddCodeLine(func.Equalize(cpVar, cpUse).Code);

				m_ResultConnector.Tag = gpResult;

				return true;
			}
			catch (ShaderGenerateException ae)
			{
				// On a generation error the output Tag is reset so downstream nodes see no value.
				m_Errors.Add(new MaterialFragmentNodeError(this, ae.Message));
				m_ResultConnector.Tag = null;
				return false;
			}
		}
		
		/// <summary>
		/// Walks in post-order: each upstream MaterialFragmentNode not yet in updatedNodes is added
		/// and recursed into before root is updated, so the inputs' code comes before the code that
		/// uses it. The set is shared across the whole walk, so a node reached by several paths is
		/// updated once. root itself is not added, and the walk stops at the first failing update.
		/// </summary>
		private bool UpdateChildsMaterialFragmentNodes(MaterialFragmentNode root, HashSet<MaterialFragmentNode> updatedNodes, Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			// For a nested IfNode only its A and B sources are walked; its branch subgraphs are
			// generated inside its own branches when it updates.
			if (root is IfNode)
			{
				foreach(NodeConnector connector in (root as IfNode).GetConditionalConnectors())
				{
					foreach (NodeConnection con in connector.Connections)
					{
						if (con.From.Node is MaterialFragmentNode)
						{
							MaterialFragmentNode mat = con.From.Node as MaterialFragmentNode;
							
							if (updatedNodes.Add(mat))
							{
								if (!UpdateChildsMaterialFragmentNodes(mat, updatedNodes, material, effect, shader, func))
									return false;
							}
						}
					}
				}
			}
			else
			{
				foreach(NodeConnector connector in root.Inputs)
				{
					foreach (NodeConnection con in connector.Connections)
					{
						if (con.From.Node is MaterialFragmentNode)
						{
							MaterialFragmentNode mat = con.From.Node as MaterialFragmentNode;
							
							if (updatedNodes.Add(mat))
							{
								if (!UpdateChildsMaterialFragmentNodes(mat, updatedNodes, material, effect, shader, func))
									return false;
							}
						}
					}
				}
			}
			
			if (!root.UpdateMaterialFragmentNode( material, effect, shader, func))
				return false;
			
			return true;
		}
	}
}
