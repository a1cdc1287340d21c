using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GUIEngine.AnimationControl
{
    /// <summary>
    /// A stored animation of a page: its name (what Page.RunAnimation starts), the name of the
    /// page it moves, its timing and its type's parameters; it builds the running control.
    /// </summary>
    public abstract class AnimationHelperBase
    {
        /// <summary>
        /// Name, Target, TotalTime, CycleTime and Delay lead the parameter list; the type's own
        /// parameters follow.
        /// </summary>
        private const int CommonParamCount = 5;

        public string Name = "";
        public string Target = "";
        public float TotalTime;
        public float CycleTime;
        public float Delay;

        protected abstract AnimationControl CreateControlImpl(Page target, IAnimationControlManager ac);

        protected abstract bool IsValid { get; }

        protected abstract void RevertImpl(Page target);

        public abstract string TypeString { get; }

        protected abstract string GetParamStringImpl();

        public abstract bool ParseParamImpl(string[] param, int from);

        /// <summary>
        /// An empty helper of a stored type name, or null for an unknown one.
        /// </summary>
        public static AnimationHelperBase Create(string typeName)
        {
            switch (typeName)
            {
                case MoveAnimationHelper.TypeName:
                    return new MoveAnimationHelper();
                case SizeAnimationHelper.TypeName:
                    return new SizeAnimationHelper();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Starts a control on the target page under the manager, after this helper's delay.
        /// </summary>
        public AnimationControl CreateControl(Page target, IAnimationControlManager ac)
        {
            if (!this.IsValid)
            {
                return null;
            }
            AnimationControl control = this.CreateControlImpl(target, ac);
            control.Delay = this.Delay;
            control.Register(ac);
            control.Start();
            return control;
        }

        /// <summary>
        /// The list a page file stores: the common values, then the numbers of the type's
        /// parameter string.
        /// </summary>
        public string[] GetParams()
        {
            List<string> param = new List<string>
            {
                this.Name, this.Target, this.TotalTime.ToString("R", CultureInfo.InvariantCulture),
                this.CycleTime.ToString("R", CultureInfo.InvariantCulture), this.Delay.ToString("R", CultureInfo.InvariantCulture),
            };
            foreach (Match number in Regex.Matches(this.GetParamStringImpl(), @"-?\d+"))
            {
                param.Add(number.Value);
            }
            return param.ToArray();
        }

        public bool ParseParams(string[] param)
        {
            if (param.Length < CommonParamCount)
            {
                return false;
            }
            this.Name = param[0];
            this.Target = param[1];
            this.TotalTime = Convert.ToSingle(param[2], CultureInfo.InvariantCulture);
            this.CycleTime = Convert.ToSingle(param[3], CultureInfo.InvariantCulture);
            this.Delay = Convert.ToSingle(param[4], CultureInfo.InvariantCulture);
            return this.ParseParamImpl(param, CommonParamCount);
        }
    }
}
