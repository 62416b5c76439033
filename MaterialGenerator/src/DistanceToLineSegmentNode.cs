/*
 * Emits shader code for the distance from the Point input to the segment between the L1 and L2
 * inputs, and puts the variable holding it on the Distance output's Tag. The point is projected
 * onto the infinite line through L1 and L2, the projection is clamped component-wise between the
 * two endpoints, and the distance from the point to the clamped position is taken. Each
 * intermediate value gets its own declared variable, so later expressions refer to names instead
 * of repeating whole expressions.
 */
using System.Linq;
using System.Runtime.Serialization;
using NodeGraph;

namespace MaterialGenerator
{
	[DataContract]
	public class DistanceToLineSegmentNode : MaterialFragmentNode
	{
		[DataMember]
		private NodeConnector m_PointConnector;
		
		[DataMember]
		private NodeConnector m_LineP1Connector;
		
		[DataMember]
		private NodeConnector m_LineP2Connector;
		
		[DataMember]
		private NodeConnector m_ResultConnector;
		
		public DistanceToLineSegmentNode() : base("Distance To Line Segment")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		[OnDeserializing]
		void InitializeValueTypes(StreamingContext context)
		{
		}

		/// <summary>
		/// Creates only the connectors the deserialized data lacks, since DataContract
		/// deserialization does not run the constructor.
		/// </summary>
		[OnDeserialized]
		void InitializeReferenceTypes(StreamingContext context)
		{
			if (m_PointConnector == null)
			{
				m_PointConnector = new NodeConnector("Point", ConnectorType.Input);
				m_PointConnector.Tag = null;
				AddConnector(m_PointConnector);
			}
			
			if (m_LineP1Connector == null)
			{
				m_LineP1Connector = new NodeConnector("L1", ConnectorType.Input);
				m_LineP1Connector.Tag = null;
				AddConnector(m_LineP1Connector);
			}
			
			if (m_LineP2Connector == null)
			{
				m_LineP2Connector = new NodeConnector("L2", ConnectorType.Input);
				m_LineP2Connector.Tag = null;
				AddConnector(m_LineP2Connector);
			}
			
			if (m_ResultConnector == null)
			{
				m_ResultConnector = new NodeConnector("Distance", ConnectorType.Output);
				m_ResultConnector.Tag = null;
				AddConnector(m_ResultConnector);
			}
		}

		/// <summary>
		/// All three inputs must carry a ShaderVariable; the first missing one, checked in the
		/// order Point, L1, L2, adds an error and returns false with the output Tag left null.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			m_ResultConnector.Tag = null;
			
			ShaderVariable p = null;
			ShaderVariable l1 = null;
			ShaderVariable l2 = null;
			
			if (m_PointConnector.Connected)
				p = m_PointConnector.Connections.First().From.Tag as ShaderVariable;
			
			if (m_LineP1Connector.Connected)
				l1 = m_LineP1Connector.Connections.First().From.Tag as ShaderVariable;
			
			if (m_LineP2Connector.Connected)
				l2 = m_LineP2Connector.Connections.First().From.Tag as ShaderVariable;
						
			if (p == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Point-input not connected"));
				return false;
			}
			
			if (l1 == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "L1-input not connected"));
				return false;
			}
			
			if (l2 == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "L2-input not connected"));
				return false;
			}
			
			ShaderVariable cp = null;
			ShaderVariable cpVar = null;
			ShaderVariable cpVarAssignable = null;
			
			func.AddCommentLine("Distance from point to line segment:");
			
			// v is the segment direction L2 - L1, and w is the vector from L1 to the point.
			cp = func.Subtract(l2, l1);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable v = cpVar;
			
			cp = func.Subtract(p, l1);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable w = cpVar;
			
			cp = func.Dot(w, v);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable c1 = cpVar;
			
			cp = func.Dot(v, v);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable c2 = cpVar;
			
			// dist is declared and set to zero here, and it receives the real distance only at the
			// end; this variable is what the output Tag exposes.
			cp = func.CreateFloat(0);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable dist = cpVar;
			
			// klib = dot(w, v) / dot(v, v) is the projection parameter, 0 at L1 and 1 at L2.
			// Worked example: L1 (0,0), L2 (2,0) and point (3,1) give v (2,0), w (3,1), c1 6, c2 4
			// and klib 1.5.
			cp = func.Divide(c1, c2);
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable klib = cpVar;
			
			// pl = L1 + klib * v is the foot of the perpendicular on the infinite line; in the
			// example it is (3,0).
			cp = func.Add(l1, func.Multiply(klib, v));
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable pl = cpVar;
			
			// Because pl lies on the line, clamping each component between the endpoints'
			// per-component minimum and maximum has the same effect as limiting klib to 0..1. In
			// the example (3,0) becomes (2,0), and the distance is sqrt(2), about 1.414.
			cp = func.Clamp(pl, func.Min(l1, l2), func.Max(l1, l2));
			cpVar = func.DeclareVariable(cp.Type);
			cpVarAssignable = new ShaderVariable(cpVar.Type, cpVar.Code, cpVar.Code);
			func.AddCodeLine(func.Equalize(cpVarAssignable, cp).Code);
			
			ShaderVariable pl2 = cpVar;
			
			cp = func.Distance(p, pl2);
			func.AddCodeLine(func.Equalize(dist, cp).Code);
			
			func.AddCommentLine("~Distance from point to line segment");
			
			m_ResultConnector.Tag = dist;
			return true;
		}
	}
}
