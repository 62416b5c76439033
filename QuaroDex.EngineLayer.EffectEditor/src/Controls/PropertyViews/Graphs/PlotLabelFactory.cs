/*
 * Picks the label type for a chart: a ColorPlotLabel when the chart belongs to a ColorPlotControl,
 * otherwise a plain PlotLabel.
 */
using System;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>叙述一个唯一的PlotLabel对象构造器</summary>
    internal static class PlotLabelFactory
    {
        /// <summary>建立一个唯一的PlotLabel构造方法</summary>
        /// <param name="chartElement">绘制的基础框架</param>
        /// <param name="keyFrame">关键帧信息参数</param>
        public static PlotLabel CreatePlotLabel(ChartElement chartElement, KeyFrame keyFrame)
        {
            if (chartElement == null)
            {
                throw new ArgumentNullException("chartElement");
            }
            if (keyFrame == null)
            {
                throw new ArgumentNullException("keyFrame");
            }
            // A missing Parent throws here; without this check the type test below would be false
            // for null and fall through to a plain PlotLabel.
            if (chartElement.Parent == null)
            {
                throw new NullReferenceException("chartElement.Parent");
            }
            if (chartElement.Parent is ColorPlotControl)
            {
                return new ColorPlotLabel(chartElement, keyFrame);
            }
            return new PlotLabel ( chartElement, keyFrame );
        }
    }
}
