/*
 * Holds static name tables that map vertex-stream, bone and instance-matrix names to the define
 * names used in generated shader code, plus a per-instance set of global shader variables. The
 * static tables are filled only by a constructor call that finds ShaderData empty, so
 * GetIndexedSRTDefineString passes every name through unchanged until an SRT has been constructed.
 * ShaderStruct.AddVariable uses that lookup, together with s_InstMatStr, s_InstanceIDStr and
 * s_VertexIDStr, to rewrite PSSL vertex-input names into indexed expressions. Each instance starts
 * with a fixed list of globals, which SetGlobalVariables and AddGlobalVariable can extend.
 */
using System.Collections.Generic;
namespace MaterialGenerator
{
    public class SRT
    {
        #region static_variables
        public static string s_SrtVarName = "srtData";
        /// <summary>
        /// Index expressions that ShaderStruct.AddVariable appends in parentheses to PSSL vertex
        /// inputs: instance-matrix members get idInst, and all other members get the value of
        /// s_VertexIDStr.
        /// </summary>
        public static string s_InstanceIDStr = "idInst";
        /// <summary>
        /// Used as a substring test, so any PSSL vertex-input name containing it, for example
        /// InstanceMatrix2, is indexed by the instance ID instead of the vertex ID.
        /// </summary>
        public static string s_InstMatStr = "InstanceMatrix";
        public static string s_BoneMatrStr = "BoneMatrices";
        public static string s_BoneMatrAccessor = "SRT_VS_BONES_BONE";
        public static string s_VertexIDStr = "id";
        /// <summary>
        /// These three tables are static and shared by every SRT instance; only the first
        /// constructor call that finds ShaderData empty fills them.
        /// </summary>
        public static Dictionary<string, string> ShaderData = new Dictionary<string, string>();
        public static Dictionary<string, string> BoneData = new Dictionary<string, string>();
        public static Dictionary<string, string> VSInstanceMatrixData = new Dictionary<string, string>();
        #endregion
        #region member_variables
        /// <summary>
        /// Per instance; entries count as equal when their type, name and semantic give the same
        /// hash (see ShaderVariable.Equals), so adding an equal global again leaves the set
        /// unchanged.
        /// </summary>
        public HashSet<ShaderVariable> SRTGlobalVariables
        {
            get;
            private set;
        }
        #endregion
        /// <summary>
        /// Union of the three tables above plus an identity entry for SRT_VS_BONES_BONE, so a name
        /// already in define form maps to itself; this is the only table GetIndexedSRTDefineString
        /// consults.
        /// </summary>
        public static Dictionary<string, string> BracketReplaceList = new Dictionary<string, string>();

        #region constructors
        public SRT()
        {
            // Guards the static tables against refilling, since Dictionary.Add throws on a
            // repeated key and every later SRT construction would otherwise hit one.
            if (ShaderData.Count == 0)
            {
                ShaderData.Add("Position", "SRT_VS_BUFFER_POSITION");
                ShaderData.Add("VertexColor", "SRT_VS_BUFFER_COLOR");
                ShaderData.Add("TexCoords0", "SRT_VS_BUFFER_TEXCOORD0");
                ShaderData.Add("TexCoords1", "SRT_VS_BUFFER_TEXCOORD1");
                ShaderData.Add("LocalNormal", "SRT_VS_BUFFER_NORMAL");
                ShaderData.Add("LocalBinormal", "SRT_VS_BUFFER_BINORMAL");
                ShaderData.Add("LocalTangent", "SRT_VS_BUFFER_TANGENT");
                ShaderData.Add("LocalQTangent", "SRT_VS_BUFFER_QTANGENT");
                BoneData.Add("BoneMatrices", "SRT_VS_BONES_BONE");
                BoneData.Add("BoneIndices", "SRT_VS_BONES_INDICIES");
                BoneData.Add("BoneWeights", "SRT_VS_BONES_WEIGHTS");
                VSInstanceMatrixData.Add("InstanceMatrix1", "SRT_VS_INSTANCE_MATRIX1");
                VSInstanceMatrixData.Add("InstanceMatrix2", "SRT_VS_INSTANCE_MATRIX2");
                VSInstanceMatrixData.Add("InstanceMatrix3", "SRT_VS_INSTANCE_MATRIX3");
                BracketReplaceList.Add("Position", "SRT_VS_BUFFER_POSITION");
                BracketReplaceList.Add("VertexColor", "SRT_VS_BUFFER_COLOR");
                BracketReplaceList.Add("TexCoords0", "SRT_VS_BUFFER_TEXCOORD0");
                BracketReplaceList.Add("TexCoords1", "SRT_VS_BUFFER_TEXCOORD1");
                BracketReplaceList.Add("LocalNormal", "SRT_VS_BUFFER_NORMAL");
                BracketReplaceList.Add("LocalBinormal", "SRT_VS_BUFFER_BINORMAL");
                BracketReplaceList.Add("LocalTangent", "SRT_VS_BUFFER_TANGENT");
                BracketReplaceList.Add("LocalQTangent", "SRT_VS_BUFFER_QTANGENT");
                BracketReplaceList.Add("BoneMatrices", "SRT_VS_BONES_BONE");
                BracketReplaceList.Add("SRT_VS_BONES_BONE", "SRT_VS_BONES_BONE");
                BracketReplaceList.Add("BoneIndices", "SRT_VS_BONES_INDICIES");
                BracketReplaceList.Add("BoneWeights", "SRT_VS_BONES_WEIGHTS");
                BracketReplaceList.Add("InstanceMatrix1", "SRT_VS_INSTANCE_MATRIX1");
                BracketReplaceList.Add("InstanceMatrix2", "SRT_VS_INSTANCE_MATRIX2");
                BracketReplaceList.Add("InstanceMatrix3", "SRT_VS_INSTANCE_MATRIX3");

                #region move_to_engine
                // Function names collected into the static EvtavioFunctions set; because it is a
                // HashSet, the second EvaluateDistantIBL entry leaves just one copy.
                EvtavioFunctions.Add("CalcClusterLoc");
                EvtavioFunctions.Add("CalcClusterOffset");
                EvtavioFunctions.Add("EvaluateClusteredLighting");
                EvtavioFunctions.Add("EvaluateClusteredLighting_Aniso");
                EvtavioFunctions.Add("GetExposure");
                EvtavioFunctions.Add("Expose");
                EvtavioFunctions.Add("PreExpose");
                EvtavioFunctions.Add("CalculateLocalProbe");
                EvtavioFunctions.Add("EvaluateLocalIBL");
                EvtavioFunctions.Add("IBL_Distant_Diffuse_Reference");
                EvtavioFunctions.Add("IBL_Distant_Diffuse_Approximated");
                EvtavioFunctions.Add("EvaluateIBL_Distant_Diffuse");
                EvtavioFunctions.Add("IBL_Distant_Specular_Reference");
                EvtavioFunctions.Add("IBL_Distant_Specular_Approximated_Karis");
                EvtavioFunctions.Add("IBL_Distant_Specular_Approximated_Lagarde");
                EvtavioFunctions.Add("EvaluateIBL_Distant_Specular");
                EvtavioFunctions.Add("EvaluateDistantIBL");
                EvtavioFunctions.Add("EvaluateDistantIBL");
                EvtavioFunctions.Add("RadialBlur");
                EvtavioFunctions.Add("ConvertTexCoordsVPtoRT");
                EvtavioFunctions.Add("ConvertScreenPosVPtoRT");
                #endregion
            }
            // Unlike the static tables, the globals are rebuilt for every instance, so each SRT
            // starts with the same sixteen entries, all with null code and null semantic.
            SRTGlobalVariables = new HashSet<ShaderVariable>();
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4x4, "global_LightPropertyMatrix", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_Data", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4x4, "global_View", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4x4, "global_Projection", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4x4, "global_ViewProjection", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_ViewPos", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_ViewInfo", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_ScaleAndBias", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float3, "global_SeeThroughPosition", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float, "global_SeeThroughRadius", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float3, "global_GameCameraPosition", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_PlayerPosition0", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_PlayerPosition1", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_PlayerPosition2", null));
            SRTGlobalVariables.Add(new ShaderVariable(Types.Float4, "global_PlayerPosition3", null));
        }
        #endregion

        #region public methods
        public void SetGlobalVariables(HashSet<ShaderVariable> globals)
        {
            // Adds only the entries that are not already present by ShaderVariable equality and
            // keeps the existing ones; a null set makes HashSet.UnionWith throw
            // ArgumentNullException.
            SRTGlobalVariables.UnionWith(globals);

        }
        public bool AddGlobalVariable(Types type, string name)
        {
            // Returns false and changes nothing when a variable with the same type, name and null
            // semantic is already in the set.
            return SRTGlobalVariables.Add(new ShaderVariable(type, name, null));
        }

        /// <summary>
        /// Although it is declared after the constructor, this static initializer runs before any
        /// instance constructor, so the set is non-null when the constructor fills it.
        /// </summary>
        public static HashSet<string> EvtavioFunctions = new HashSet<string>();

        /// <summary>
        /// Example: Position gives SRT_VS_BUFFER_POSITION, and an unlisted name such as myVar comes
        /// back unchanged; a null name makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public static string GetIndexedSRTDefineString(string varName)
        {
            if(BracketReplaceList.ContainsKey(varName))
            {
                return BracketReplaceList[varName];
            }
            return varName;
        }
        #endregion
    }
}
