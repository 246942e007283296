using ElvoTor.AppFlow;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class FoundationTests
    {
        private class TestParameter : ParameterBase
        {
            public TestParameter(string id, int value) : base(id)
            {
                Value = value;
            }

            public int Value { get; private set; }
        }

        private class TestMessage : MessageBase
        {
        }

        public FoundationTests()
        {
            new AppController().RegisterManagers();
        }

        [Fact]
        public void ParameterIsReadOnceThenRemoved()
        {
            IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();

            parameterManager.AddParameter(new TestParameter("view1", 1));
            parameterManager.AddParameter(new TestParameter("view2", 2));

            Assert.True(parameterManager.ExistsParameter<TestParameter>());
            Assert.Equal(2, parameterManager.GetParameter<TestParameter>("view2").Value);
            Assert.Null(parameterManager.GetParameter<TestParameter>("view2"));
            Assert.Equal(1, parameterManager.GetParameter<TestParameter>().Value);
            Assert.False(parameterManager.ExistsParameter<TestParameter>());
        }

        [Fact]
        public void MessageReachesSubscriberUntilUnsubscribed()
        {
            IMessageManager messageManager = ServiceLocator.Current.GetService<IMessageManager>();
            int received = 0;
            System.Action<TestMessage> handler = message => received++;

            messageManager.Subscribe(handler);
            messageManager.Send(new TestMessage());
            messageManager.Process(new TestMessage());

            messageManager.Unsubscribe(handler);
            messageManager.Send(new TestMessage());

            Assert.Equal(2, received);
        }
    }
}
