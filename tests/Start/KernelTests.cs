/*
 * Runs ManagedKernel's component lifecycle against a component that records every call, and checks
 * that a kernel holding the start refuses a second kernel until it exits. TestKernel lets the test
 * supply the config before components are initialized. Component reports each lifecycle step and
 * each kernel notification into Calls, and hands the kernel an Operations object. The kernel is
 * expected to run that object's execute on a thread other than the test thread, which then sets
 * Done.
 */
using System.Collections.Generic;
using System.Threading;
using ManagedInterfaces;
using TormeraKernel;
using Xunit;

namespace VelraTix.Tests.Start
{
    public class KernelTests
    {
        class TestKernel : ManagedKernel
        {
            /// <summary>
            /// Stores the config in the inherited tormeraConfig field before initializeComponents
            /// runs, so the components see it; the test passes null.
            /// </summary>
            public void InitializeComponents(ITormeraConfig config)
            {
                tormeraConfig = config;
                initializeComponents();
            }
        }

        class Operations : IComponentThreadSafeOperations
        {
            /// <summary>
            /// The test waits on this for up to 5000 ms, so ThreadId is only read after execute has
            /// run; a false wait means the kernel never executed the operations.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public int ThreadId;

            public void execute()
            {
                ThreadId = Thread.CurrentThread.ManagedThreadId;
                Done.Set();
            }
        }

        class Component : ITormeraComponent
        {
            /// <summary>
            /// Notifications are recorded by their enum name, e.g. "AllBusinessLogicsInitialized".
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public readonly Operations Operations = new Operations();
            public ITormeraInterfaces Interfaces;

            public void initializeComponent(ITormeraSettings s) { Calls.Add("init"); }
            public void getInterfaces(InterfacesCollector c) { Calls.Add("interfaces"); c.setInterface<IComponentThreadSafeOperations>(Operations); }
            /// <summary>
            /// Keeps the interfaces the kernel passes, so the test can check they are the same
            /// object GetTormeraInterfaces returns.
            /// </summary>
            public bool initializeBussinessLogic(ITormeraInterfaces i, bool ice) { Calls.Add("logic"); Interfaces = i; return true; }
            public void onNotificationFromKernel(ETormeraNotifications n) { Calls.Add(n.ToString()); }
            public void uninitializeComponent() { Calls.Add("uninit"); }
            public IComponentThreadSafeOperations getComponentThreadSafeOperations() { return Operations; }
        }

        [Fact]
        public void KernelDrivesAComponentAddedTwiceOnceAndInOrder()
        {
            TestKernel kernel = new TestKernel();
            Component component = new Component();
            // The same instance is added twice, yet the expected Calls list has each step once:
            // the kernel must drive a duplicate only once.
            kernel.AddComponentDlls(new List<ITormeraComponent> { component, component });
            kernel.InitializeComponents(null);
            Assert.True(kernel.initAllBusinessLogics(null));
            Assert.True(component.Operations.Done.Wait(5000));
            kernel.uninitializeComponents();

            Assert.Equal(new[] { "init", "interfaces", "logic", "AllBusinessLogicsInitialized", "ApplicationClosing", "uninit" }, component.Calls);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, component.Operations.ThreadId);
            Assert.Same(component.Interfaces, kernel.GetTormeraInterfaces());
        }

        [Fact]
        public void SecondInstanceRefusesToStartUntilTheFirstExits()
        {
            // While the first kernel has not exited, a second one must not start; after
            // ExitTormeraKernel a fresh kernel may start, and it exits too so later runs can
            // start.
            ManagedKernel first = new ManagedKernel();
            Assert.True(first.VerifyIfAppShouldStart());
            Assert.False(new ManagedKernel().VerifyIfAppShouldStart());
            first.ExitTormeraKernel();

            ManagedKernel next = new ManagedKernel();
            Assert.True(next.VerifyIfAppShouldStart());
            next.ExitTormeraKernel();
        }
    }
}
