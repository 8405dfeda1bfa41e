using TORBENIX.AppLogic;
using TORBENIX.Basics;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public static class Functions
    {
        /// <summary>Runs the function through the program's runner; its status text.</summary>
        public static string Run(ITorbenixProcess function, params object[] parameters)
        {
            Assert.True(TaskManager.Start(function.GetType().Name, function, SchedulerPrio.CUSTOM_MID1, parameters).Wait(30000));
            return function.StatusMsg();
        }
    }
}
