using System;

using C1.Win.Interop;

using Point = C1.Win.Interop.Point;
using Size = C1.Win.Interop.Size;
using Color = System.Drawing.Color;

#if GRAPECITY
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    class InnerCCA : InnerBarCodeBase
    {
        private readonly InnerCCACore _innerCCABar;
        public InnerCCA(int column)
        {
            _innerCCABar = new InnerCCACore();
            _innerCCABar.Column = column;
            _innerCCABar.Encoding = base.Encoding;
        }

        public override System.Text.Encoding Encoding
        {
            get => base.Encoding;
            set
            {
                base.Encoding = value;
                _innerCCABar.Encoding = base.Encoding;
            }
        }

        public override bool HasFnc1Support => true;

        protected override string OnProcessValue(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                return value.Replace("\r", "").Replace('\n', GS1CompositeOptions.FNC1);
            }
            return value;
        }

        protected override void OnConvertCode()
        {
            base.OnConvertCode();
            _innerCCABar.CCA_Value = OnProcessValue(Value);
            _innerCCABar.CodeConv();
        }

        protected override void CalculateAutoModuleSize()
        {
            throw new NotSupportedException();
        }

        protected override Size OnCalculateSize()
        {
            var row = _innerCCABar.Row * 2;

            m_yModule = InnerModuleSize;

            if (DpiX != -1)
            {
                m_yModule = m_yModule * DpiY / DpiX;
            }

            if (m_yModule < 1)
            {
                m_yModule = 1;
            }

            var fHeight = m_yModule * row;

            if (MinHeight == -1)
            {
                MinHeight = fHeight;
            }

            if (MinHeight < fHeight)
            {
                MinHeight = fHeight;
            }

            return new Size(0, (int)MinHeight);
        }

        protected override void OnRender(IDrawingDevice dc, Color fillColor)
        {
            double left = 0;
            double top = 0;

            var rowHeight = CalcBarRatio(InnerModuleSize * 2);
            var modules = _innerCCABar.DrawBar();
            for (var j = 0; j < _innerCCABar.Row; j++)
            {
                var eleft = left + CalcBarRatio(InnerModuleSize);
                var cnt2 = _innerCCABar.GetElementCount();
                for (var i = 0; i < cnt2; i++)
                {
                    if (modules[j, i])
                    {
                        DrawBar(dc, fillColor, eleft, top, eleft + CalcBarRatio(InnerModuleSize), top + rowHeight);
                    }
                    eleft += CalcBarRatio(InnerModuleSize);
                }
                top += rowHeight;
            }
        }
    }
}
