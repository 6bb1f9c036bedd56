/*
 * Tests how clsAsyncActionItem follows one node action. The fake clsQueuedNode lets each test
 * choose whether BeginAction starts, finish the returned AsyncResult by hand, raise a message
 * change, and count the EndAction and CancelAction calls. Each test drives the item through
 * StartAction, CancelAction and the node's completion in a set order, then checks the states,
 * messages and counts the item produced.
 */
using System;
using System.Collections.Generic;
using PWID.Interfaces;
using PWUtil5;
using QuaneVel.Classes.Data;
using Xunit;

namespace QuaneVel.Tests
{
    /// <summary>
    /// The queued actions of the queued-actions dialog.
    /// </summary>
    public class clsAsyncActionItemTests
    {
        /// <summary>A node action of a queue, completed by the test.</summary>
        private class clsQueuedNode : IQuaneVelAsyncActionProvider
        {
            /// <summary>
            /// When false, BeginAction returns null, which the tests treat as a node action that
            /// could not start.
            /// </summary>
            public bool Starts = true;
            /// <summary>
            /// Holds the pending result of the last BeginAction; a test ends the running action by
            /// calling SetAsCompleted on it.
            /// </summary>
            public AsyncResult<bool> Result;
            /// <summary>
            /// Counted so the tests can check that EndAction is called exactly once, or that
            /// CancelAction reaches the node only while the action runs.
            /// </summary>
            public int Ends;
            public int Cancels;

            public string Caption => "Node1";
            public string MessageText { get; private set; } = "";
            public event EventHandler MessageTextChanged;

            /// <summary>
            /// The callback and state go into the AsyncResult, so the item's own callback stays
            /// attached to the result that the test later completes.
            /// </summary>
            public IAsyncResult BeginAction(string invokeid, AsyncCallback callback, object state)
            {
                Result = Starts ? new AsyncResult<bool>(callback, state) : null;
                return Result;
            }

            public bool EndAction(IAsyncResult asyncresult)
            {
                Ends++;
                return ((AsyncResult<bool>)asyncresult).EndInvoke();
            }

            public void CancelAction()
            {
                Cancels++;
            }

            /// <summary>
            /// Stands for a node reporting progress; the item is expected to pass this on only
            /// while the action runs.
            /// </summary>
            public void SetMessage(string text)
            {
                MessageText = text;
                MessageTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void QueuedActionFollowsItsNodeActionUntilDone()
        {
            var node = new clsQueuedNode();
            var item = new clsAsyncActionItem(node);
            var states = new List<enumAsyncActionState>();
            var messages = new List<string>();
            item.ActionStateChanged += (s, e) => states.Add(item.ActionState);
            item.MessageTextChanged += (s, e) => messages.Add(item.MessageText);

            // StartAction gives true here because BeginAction returned a result.
            Assert.True(item.StartAction());
            node.SetMessage("Connecting");
            node.Result.SetAsCompleted(true);
            // Comes after completion, so the test expects it to be dropped and only "Connecting"
            // to be recorded.
            node.SetMessage("after the end");

            Assert.Equal(new[] { enumAsyncActionState.Running, enumAsyncActionState.Done }, states);
            Assert.Equal(new[] { "Connecting" }, messages);
            // The item must call EndAction on the node once, when the result completes.
            Assert.Equal(1, node.Ends);
        }

        [Fact]
        public void QueuedActionThatCannotStartStaysIdleAndIsNotCancelled()
        {
            var node = new clsQueuedNode { Starts = false };
            var item = new clsAsyncActionItem(node);

            // BeginAction returned null, so StartAction reports false and the item never leaves
            // Idle.
            Assert.False(item.StartAction());
            item.CancelAction();

            Assert.Equal(enumAsyncActionState.Idle, item.ActionState);
            Assert.Equal(0, node.Cancels);
        }

        [Fact]
        public void QueuedActionIsCancelledOnlyWhileItRuns()
        {
            var node = new clsQueuedNode();
            var item = new clsAsyncActionItem(node);

            // Comes before the start and, like the call after completion, must not reach the node;
            // only the call made while running is counted.
            item.CancelAction();
            item.StartAction();
            item.CancelAction();
            // Completing with false still moves the item to Done.
            node.Result.SetAsCompleted(false);
            item.CancelAction();

            Assert.Equal(1, node.Cancels);
            Assert.Equal(enumAsyncActionState.Done, item.ActionState);
        }
    }
}
