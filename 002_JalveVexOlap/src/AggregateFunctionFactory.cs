/*
 * Supplies the aggregation choices for a data cube view. An abstract factory holds five nested
 * concrete factories (Sum, Count, Min, Max and Avg). Each one creates a fresh accumulator struct
 * through CreateFuntion, gives a localized name through GetName and reports a CanGetPercent flag.
 * A caller takes the returned IAggregateFunction, feeds it values with AddValue and then reads
 * GetResult. Factories compare and hash by their runtime type, so any two instances of the same
 * nested class are interchangeable.
 */
using System;
using System.Windows.Forms.Design;

namespace JalveVex.Olap
{
    public abstract class AggregateFunctionFactory
    {
        /// <exclude />
        [ExcludeDocumentation]
        protected AggregateFunctionFactory() { }
        /// <summary>
        /// Represents a summ of values within a selected dimension <see cref="DataCubeView"/>. <b>It is a default function.</b>
        /// </summary>
        public class Sum : AggregateFunctionFactory
        {
            /// <summary>
            /// Sum and Count answer true here; Min, Max and Avg answer false.
            /// </summary>
            public override bool CanGetPercent
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// Each call returns a new accumulator starting at zero. The struct is boxed when it is
            /// returned as the interface, so later AddValue calls change that boxed copy, and the
            /// caller must keep using the same returned reference.
            /// </summary>
            public override IAggregateFunction CreateFuntion()
            {
                return new SumFunction();
            }
            public override string GetName()
            {
                return Localization.Language.CurrentLanguage.GetString("Aggregation", "Sum", "Sum");
            }

            private struct SumFunction : IAggregateFunction
            {
                private double result;
                void IAggregateFunction.AddValue(double value)
                {
                    // Unchecked has no effect on double arithmetic; a sum beyond double.MaxValue
                    // becomes positive infinity rather than throwing.
                    unchecked
                    {
                        result += value;
                    }
                }
                double IAggregateFunction.GetResult()
                {
                    return result;
                }
            }
        }
        /// <summary>
        /// Represents a count of values within a selected dimension <see cref="DataCubeView"/>.
        /// Unlike "count(*)" in MS SQL server this function counts only not <see cref="DBNull"/> values.
        /// </summary>
        public class Count : AggregateFunctionFactory
        {
            public override bool CanGetPercent
            {
                get
                {
                    return true;
                }
            }
            public override IAggregateFunction CreateFuntion()
            {
                return new CountFunction();
            }
            public override string GetName()
            {
                return Localization.Language.CurrentLanguage.GetString("Aggregation", "Count", "Count");
            }

            private struct CountFunction : IAggregateFunction
            {
                private double result;
                /// <summary>
                /// The value itself is ignored and each call adds one, so three AddValue calls with
                /// any values give 3.
                /// </summary>
                void IAggregateFunction.AddValue(double value)
                {
                    unchecked
                    {
                        result += 1;
                    }
                }
                double IAggregateFunction.GetResult()
                {
                    return result;
                }
            }
        }
        /// <summary>
        /// Represents a minimum function within a selected dimension.
        /// </summary>
        public class Min : AggregateFunctionFactory
        {
            public override bool CanGetPercent
            {
                get
                {
                    return false;
                }
            }
            public override IAggregateFunction CreateFuntion()
            {
                // Starts at double.MaxValue, so the first value replaces it.
                return new MinFunction(double.MaxValue);
            }
            public override string GetName()
            {
                return Localization.Language.CurrentLanguage.GetString("Aggregation", "Min", "Min");
            }

            private struct MinFunction : IAggregateFunction
            {
                private double result;
                /// <summary>
                /// Records whether any value arrived, so GetResult can tell an empty group from one
                /// whose minimum really is double.MaxValue.
                /// </summary>
                private bool hasValue;
                public MinFunction(double startResult)
                {
                    this.result = startResult;
                    this.hasValue = false;
                }
                void IAggregateFunction.AddValue(double value)
                {
                    hasValue = true;
                    // For example, with values 7, 3 and 5, 7 replaces MaxValue, 3 replaces 7, 5 is
                    // not smaller than 3, and the result is 3.
                    if (value < this.result)
                    {
                        this.result = value;
                    }
                }
                double IAggregateFunction.GetResult()
                {
                    // With no values the result is 0, as Avg's.
                    return hasValue ? this.result : 0.0;
                }
            }
        }
        /// <summary>
        /// Represents a maximum function within a selected dimension.
        /// </summary>
        public class Max : AggregateFunctionFactory
        {
            public override bool CanGetPercent
            {
                get
                {
                    return false;
                }
            }
            public override IAggregateFunction CreateFuntion()
            {
                // double.MinValue is the most negative finite double, so the first value replaces it.
                return new MaxFunction(double.MinValue);
            }
            public override string GetName()
            {
                return Localization.Language.CurrentLanguage.GetString("Aggregation", "Max", "Max");
            }

            private struct MaxFunction : IAggregateFunction
            {
                private double result;
                private bool hasValue;
                public MaxFunction(double startResult)
                {
                    this.result = startResult;
                    this.hasValue = false;
                }
                void IAggregateFunction.AddValue(double value)
                {
                    hasValue = true;
                    // For example, with values -5 then -2, -5 beats double.MinValue, then -2 beats
                    // -5, and the result is -2.
                    if (value > this.result)
                    {
                        this.result = value;
                    }
                }
                double IAggregateFunction.GetResult()
                {
                    // With no values the result is 0, as Avg's.
                    return hasValue ? this.result : 0.0;
                }
            }
        }
        /// <summary>
        /// Represents an average value within within a selected dimension.
        /// </summary>
        public class Avg : AggregateFunctionFactory
        {
            public override bool CanGetPercent
            {
                get
                {
                    return false;
                }
            }
            public override IAggregateFunction CreateFuntion()
            {
                return new AvgFunction();
            }
            public override string GetName()
            {
                return Localization.Language.CurrentLanguage.GetString("Aggregation", "Avg", "Avg");
            }

            private struct AvgFunction : IAggregateFunction
            {
                private double sum;
                private int count;
                void IAggregateFunction.AddValue(double value)
                {
                    sum += value;
                    count++;
                }
                /// <summary>
                /// Values 2, 4 and 9 give 15 / 3 = 5; with no values the zero check avoids
                /// computing 0/0, which would be NaN, and returns 0.
                /// </summary>
                double IAggregateFunction.GetResult()
                {
                    return count == 0 ? 0.0 : sum / count;
                }
            }
        }
        /// <summary>
        /// Represents a factory function name.
        /// </summary>
        public abstract string GetName();
        public abstract IAggregateFunction CreateFuntion();

        public abstract bool CanGetPercent { get; }
        /// <summary>
        /// Returning the localized name means list controls that display items through ToString
        /// show that name.
        /// </summary>
        public override string ToString()
        {
            return GetName();
        }
        /// <summary>
        /// Equality is by runtime type: two separate new Sum() objects are equal, while a Sum and a
        /// Count are not. GetHashCode hashes the same type, so it agrees with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && this.GetType() == obj.GetType();
        }

        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }
    }
}
