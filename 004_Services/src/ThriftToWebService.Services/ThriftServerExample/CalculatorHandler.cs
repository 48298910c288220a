/*
 * Calculator service logic: sums two ints, or applies the operator in a Work value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ThriftToWebService.Services.Example
{
    public class CalculatorHandler : Calculator.IAsync
    {
        public Task<int> add(int num1, int num2, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(num1 + num2);
        }

        /// <summary>
        /// In C#'s default unchecked context int.MaxValue + 1 wraps to int.MinValue; "/" truncates
        /// toward zero (7 / 2 is 3, -7 / 2 is -3) and throws DivideByZeroException when Num2 is 0.
        /// </summary>
        public Task<int> calculate(Work work, CancellationToken cancellationToken = default)
        {
            switch (work.Op)
            {
                case "+":
                    return Task.FromResult(work.Num1 + work.Num2);
                case "-":
                    return Task.FromResult(work.Num1 - work.Num2);
                case "*":
                    return Task.FromResult(work.Num1 * work.Num2);
                case "/":
                    return Task.FromResult(work.Num1 / work.Num2);
                default:
                    throw new ArgumentException($"Unknown operation {work.Op}.");
            }
        }
    }
}
