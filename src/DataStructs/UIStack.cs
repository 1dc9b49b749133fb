/*
 * Stack of UI screen entries, each a string array, pushed as screens open and popped to go back.
 * Init must run first because a struct's collection fields start null. The single-string Push
 * drops names on the ignore list, while the array Push always stores its content; Pop on an empty
 * stack throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DataStructs
{
    public struct UIStack
    {
        //vars
        private Stack<string[]> _uiStack;
        private List<string> _ignoreList;

        //logics
        public void Init()
        {
            _uiStack = new Stack<string[]>();
            _ignoreList = new List<string>() { "StageSelect", "Hero", "Emblem", "Achievement", "Shop", "NewHero" };
        }

        public void Push(string content)
        {
            if (_ignoreList.Contains(content))
            {
                return;
            }

            _uiStack.Push(new string[] { content });
        }

        public void Push(string[] content)
        {
            _uiStack.Push(content);
        }

        public string[] Pop()
        {
            return _uiStack.Pop();
        }
    }
}
